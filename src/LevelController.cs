/*
 * Runs one puzzle level as a small state machine and decides when it counts as solved. Start finds
 * the tagged mask panel, level-complete panel, banner, clocks and tick sources, sets the mixer
 * from the saved sound preference, and starts a load fade. OnClockComplete checks every found
 * clock and, once all are complete, switches to Solved. Solving records the level in Preferences,
 * plays the audio, fades the mask in and shows the complete panel. After SolvedDuration the state
 * becomes EndLevel and the end particles play. LoadNextLevel then picks the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class LevelController : MonoBehaviour {

    /// <summary>
    /// Moves Running, then Solved, then EndLevel. MouseRotation only starts a drag while this is
    /// Running.
    /// </summary>
    private GameStates _levelState;
    public GameStates LevelState {
        get { return _levelState; }
    }

    [Header("References")]

    [SerializeField] private Text LevelBannerText;

    [SerializeField] private FadePanel MaskFader;

    private float _timer;

    [SerializeField] private ParticleSystem LevelEndPFX;

    /// <summary>
    /// When true, OnClockComplete never solves the level, so clocks can be played freely.
    /// </summary>
    [SerializeField] private bool DevMode;

    private LevelCompleteUIController levelCompleteUIController;

    private AudioSource _audioSource;

    private MixerSnapshotChanger _mixerSnapshotChanger;

    private List<Clock> _clocks = new List<Clock>();
    private List<TickSource> _tickSources = new List<TickSource>();

	[Header("Properties")]

    [SerializeField] private string LevelNumber = "1";    
    [SerializeField] private float LoadDuration = 1.0f;
    [SerializeField] private float SolvedDuration = 1.0f;

    /// <summary>
    /// The value "NONE" marks a level with no successor, and LoadNextLevel then loads nothing.
    /// </summary>
    [SerializeField] private string _nextLevel = "NONE";

    //------//

    public string ThumbnailPath = "Thumb.png";
    public string ShareText = "I just solved level 1 on #Tickit for android!\n";

    //------//

    private float _timeAlpha = 1.0f;

    //------//

    private void Start() {
        _mixerSnapshotChanger = GetComponent<MixerSnapshotChanger>();

        _audioSource = GetComponent<AudioSource>();

        MaskFader = GameObject.FindGameObjectWithTag("MaskPanel").GetComponent<FadePanel>();
        levelCompleteUIController = GameObject.FindGameObjectWithTag("LevelCompletePanel").GetComponent<LevelCompleteUIController>();
        levelCompleteUIController.Disable();

        LevelBannerText = GameObject.FindGameObjectWithTag("LevelBanner").GetComponent<Text>();
        LevelBannerText.text = LevelNumber;

        // Running is set before the load fade as well as after it, so clock completions count
        // during the fade.
        _levelState = GameStates.Running;

        // FindInScene appends to the lists, so running this a second time would list each clock
        // twice.
        FindInScene<Clock>(ref _clocks, "Clock");
        FindInScene<TickSource>(ref _tickSources, "TickSource");

        this.SetMixer();

        this.SetStateLoad();
    }

    private void SetMixer() {
        if (Preferences.Instance.Sound) {
            _mixerSnapshotChanger.SetSoundOn();
        } else {
            _mixerSnapshotChanger.SetSoundOff();
        }
    }

    /// <summary>
    /// Adds the T component of every object carrying the tag, in the order Unity returns them; an
    /// object without that component adds a null entry.
    /// </summary>
    private void FindInScene<T>(ref List<T> outputList, string tag) {
        GameObject[] _foundObjects = GameObject.FindGameObjectsWithTag(tag);

        foreach (GameObject foundObject in _foundObjects) {
            outputList.Add(foundObject.GetComponent<T>());
        }
    }

    private void FindAllClocksInScene() {
        GameObject[] _foundClocks = GameObject.FindGameObjectsWithTag("Clock");

        foreach (GameObject clock in _foundClocks) {
            _clocks.Add(clock.GetComponent<Clock>());
        }
    }

    private void FindAllTickSourcesInScene() {
        GameObject[] _foundTickSources = GameObject.FindGameObjectsWithTag("TickSource");

        foreach (GameObject tickSource in _foundTickSources) {
            _tickSources.Add(tickSource.GetComponent<TickSource>());
        }
    }

    private void Update() {
       
    }

    /// <summary>
    /// Only a Running level solves; in Solved or EndLevel further clock completions are ignored.
    /// </summary>
    public void OnClockComplete() {
        if (!DevMode && _levelState == GameStates.Running) {
            if (this.AreAllClocksComplete()) {
                SetStateSolved();
            }
        }
    }
    /// <summary>
    /// With no clocks found the loop never runs and this returns true, so the first OnClockComplete
    /// solves the level.
    /// </summary>
    private bool AreAllClocksComplete() {
        foreach (Clock clock in _clocks) {
            if (!clock.IsComplete) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Fades the mask to 0 over LoadDuration and, after the same time, sets Running.
    /// </summary>
    private void SetStateLoad() {
        MaskFader.FadeTo(0.0f, LoadDuration);

        StartCoroutine("UpdateLoad");
    }
    private IEnumerator UpdateLoad() {
        yield return new WaitForSeconds(LoadDuration);

        SetStateRunning();

        StopCoroutine("UpdateLoad");
    }

    private void SetStateRunning() {
        _levelState = GameStates.Running;
    }
    /// <summary>
    /// Solved is set first so that later OnClockComplete calls fail their Running check.
    /// </summary>
    private void SetStateSolved() {
        _levelState = GameStates.Solved;

        // A level solved during the load fade stays solved: the load wait would set it Running.
        StopCoroutine("UpdateLoad");

        // int.Parse throws a FormatException if LevelNumber is not a plain integer, and the steps
        // after it would not run.
        Preferences.Instance.SetLevelComplete(int.Parse(LevelNumber));

        _audioSource.Play();

        MaskFader.FadeTo(1.0f, SolvedDuration);

        // The panel gets SolvedDuration, the same time as the mask fade and the wait in
        // UpdateSolved.
        levelCompleteUIController.Enable(SolvedDuration);

        StartCoroutine("UpdateSolved");
    }
    private IEnumerator UpdateSolved() {
        yield return new WaitForSeconds(SolvedDuration);

        SetStateEndLevel();

        StopCoroutine("UpdateSolved");
    }

    /// <summary>
    /// Reached only from UpdateSolved, SolvedDuration after solving.
    /// </summary>
    private void SetStateEndLevel() {
        _levelState = GameStates.EndLevel;

        LevelEndPFX.Play();
    }

    /// <summary>
    /// Sets are gated at their last level: from level "8" the set-two unlock screen loads until set
    /// two is unlocked, and from "16" the set-three screen loads. Otherwise _nextLevel loads.
    /// </summary>
    public void LoadNextLevel() {
        if (_nextLevel != "NONE") {
            if (LevelNumber == "8" && !Preferences.Instance.IsSetTwoUnlocked){
                SceneManager.LoadScene("UnlockLevelSet2Screen");
            } else if (LevelNumber == "16" && !Preferences.Instance.IsSetThreeUnlocked) {
                SceneManager.LoadScene("UnlockLevelSet3Screen");
            } else {
                SceneManager.LoadScene(_nextLevel);
            }
        }
    }

    /// <summary>
    /// Parses LevelNumber on each call and throws the same FormatException on non-numeric text.
    /// </summary>
    public int GetLevelNumber() {
        return int.Parse(LevelNumber);
    }
}
