/*
 * Runs the screen that offers a rewarded ad or a share to unlock a level set, moving between
 * start, please-wait, failed and thank-you panels. Watching an ad polls until the ad is ready or
 * the timeout runs out, then shows it or the failed panel. A finished ad, or Continue after
 * sharing, sets the unlock flag and loads that set's LevelSelect scene. Not now loads the previous
 * set's scene. Each Show method first hides the panels that could be on screen before it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AdScreenUIHandler : MonoBehaviour {

	[Header ("References")]
	[SerializeField] private GameObject startMessagePanel;
	[SerializeField] private Button watchAdButton;
	[SerializeField] private Button shareButton;
	[SerializeField] private Button notNowButton;
	[SerializeField] private GameObject failedMessagePanel;
	[SerializeField] private Button goBackButton;
	[SerializeField] private GameObject pleaseWaitMessagePanel;
	[SerializeField] private GameObject thankyouPanel;
	[SerializeField] private Button continueButton;
	[SerializeField] private RewardedAdScreenController adController;
	/// <summary>
	/// The set number drives both the unlock flag and the scene names: for example, 3 sets
	/// IsSetThreeUnlocked and loads "LevelSelect3", while Not now loads "LevelSelect2".
	/// </summary>
	[SerializeField] private int levelSetToUnlock;

	[Header ("Properties")]
	[SerializeField] private float adTimeoutInSeconds = 5f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnWatchAdPressed () {

		ShowPleaseWaitPanel ();

		// The coroutine is started by its string name so that the StopCoroutine call with the same
		// string refers to it.
		StartCoroutine ("LaunchAdWithTimeout");

	}

	private System.Collections.IEnumerator LaunchAdWithTimeout () {

		float timer = 0f;

		// Readiness is polled once a frame while frame time is added up, so with the default 5 the
		// loop gives up after about five seconds.
		while (!RewardedAdScreenController.IsReady (adController.placementID) && timer < adTimeoutInSeconds) {

			timer += Time.deltaTime;

			yield return null;
		}

		// If we timed out without the ad coming up

		if (RewardedAdScreenController.IsReady (adController.placementID)) {

			HidePleaseWaitPanel ();

			// A finished ad unlocks the set and loads its scene, while a skipped or failed ad
			// brings up the failed panel, from which Go back returns to the start panel.
			RewardedAdScreenController.ShowAd (adController.placementID, OnAdFinished, OnAdSkipped, OnAdFailed);

		} else {

			ShowFailedMessagePanel ();

		}

		StopCoroutine ("LaunchAdWithTimeout");

	}

	public void OnSharePressed () {

		// Sharing shows the thank-you panel without playing an ad, and its Continue button only
		// appears after a delay.
		ShowThankyouPanel ();

		ShareHelper.ShareImagePath ("I'm playing #Tickit for android!", "Thumb_Level01.png");

	}

	public void OnNotNowPressed () {
		
		// For example, levelSetToUnlock 2 loads "LevelSelect1".
		SceneManager.LoadScene (string.Format ("LevelSelect{0}", levelSetToUnlock - 1));

	}

	public void OnGoBackPressed () {

		ShowStartMessagePanel ();

	}

	public void OnContinuePressed () {

		// Continue after a share leads to the same unlock and scene load as a finished ad.
		OnAdFinished ();

	}

	private void ShowStartMessagePanel () {

		HideFailedMessagePanel ();
		HidePleaseWaitPanel ();

		startMessagePanel.SetActive (true);

		// The watch and share buttons are null-checked, but notNowButton is not, so it must be
		// assigned.
		if (watchAdButton != null) {

			watchAdButton.interactable = true;
		}

		if (shareButton != null) {

			shareButton.interactable = true;

		}

		notNowButton.interactable = true;

	}

	private void HideStartMessagePanel () {

		if (watchAdButton != null) {

			watchAdButton.interactable = false;
		}

		if (shareButton != null) {

			shareButton.interactable = false;

		}

		notNowButton.interactable = false;

		startMessagePanel.SetActive (false);

	}

	private void ShowFailedMessagePanel () {

		HideStartMessagePanel ();
		HidePleaseWaitPanel ();

		failedMessagePanel.SetActive (true);

		goBackButton.interactable = true;
	}

	private void HideFailedMessagePanel () {

		goBackButton.interactable = false;

		failedMessagePanel.SetActive (false);

	}

	private void ShowPleaseWaitPanel () {

		HideFailedMessagePanel ();
		HideStartMessagePanel ();

		pleaseWaitMessagePanel.SetActive (true);
	}

	private void HidePleaseWaitPanel () {

		pleaseWaitMessagePanel.SetActive (false);

	}

	private void ShowThankyouPanel () {

		HideFailedMessagePanel ();
		HideStartMessagePanel ();

		thankyouPanel.SetActive (true);

		StartCoroutine ("StartContinueButtonDelay");

	}

	private System.Collections.IEnumerator StartContinueButtonDelay () {

		// Continue becomes visible and clickable one second after the thank-you panel appears.
		yield return new WaitForSeconds (1.0f);

		continueButton.gameObject.SetActive (true);
		continueButton.interactable = true;

		StopCoroutine ("StartContinueButtonDelay");

	}

	private void HideThankyouPanel () {

		continueButton.interactable = false;
		continueButton.gameObject.SetActive (false);

		thankyouPanel.SetActive (false);

	}

	public void OnAdFailed () {

		ShowFailedMessagePanel ();

	}

	public void OnAdSkipped () {

		ShowFailedMessagePanel ();

	}

	public void OnAdFinished () {

		SetPreferences ();

		SceneManager.LoadScene (string.Format ("LevelSelect{0}", levelSetToUnlock));
	}

	private void SetPreferences () {

		// Only sets 2 and 3 have flags, so any other value unlocks nothing even though
		// OnAdFinished still loads its scene.
		switch (levelSetToUnlock) {

		case 2:

			Preferences.Instance.IsSetTwoUnlocked = true;

			break;

		case 3:

			Preferences.Instance.IsSetThreeUnlocked = true;

			break;

		default:

			break;
		}
	}
}
