using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InputHandler : MonoBehaviour {
	
	private LevelController _levelController;

	// Add any clocks into here that we want to be reset when ResetLevel is pressed
	private List<Clock> _clocks = new List<Clock>();

	// Use this for initialization
	void Start () {

		_levelController = GameObject.FindGameObjectWithTag ("LevelController").GetComponent<LevelController> ();

		GameObject[] clockObjects = GameObject.FindGameObjectsWithTag ("Clock");

		foreach (GameObject c in clockObjects) {

			_clocks.Add (c.GetComponent<Clock>());
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Quit () {

		if (!AreAllLevelsComplete ()) {

			// Return to correct Level Select scene
			// The current level will put the user into the correct LevelSelect
			int levelNumber = _levelController.GetLevelNumber ();

			// Eight levels per set: 1-8, 9-16 and 17-24 map to the three select scenes; other
			// numbers stay in this scene.
			if (levelNumber > 0 && levelNumber <= 8) {
				SceneManager.LoadScene ("LevelSelect1");
			} 
			else if (levelNumber > 8 && levelNumber <= 16) {
				SceneManager.LoadScene ("LevelSelect2");
			} 
			else if (levelNumber > 16 && levelNumber <= 24) {
				SceneManager.LoadScene ("LevelSelect3");
			} 

		}
	}

	// ResetLevel will reset each clock in the level to its start position
	public void ResetLevel () {

		foreach (Clock clock in _clocks) {

			clock.ResetPositions ();

		}

	}

	public void NextLevel () {

		if (!AreAllLevelsComplete ()) {

			_levelController.LoadNextLevel ();

		}
	}

	/// <summary>
	/// Loads the congratulations scene as a side effect, and callers only go on when this returns
	/// false.
	/// </summary>
	public bool AreAllLevelsComplete () {

		bool allLevelsComplete = Preferences.Instance.AreAllLevelsComplete ();

		// This controls whether we can click buttons that want us to go to the next level
		if (allLevelsComplete) {

			SceneManager.LoadScene ("Congratulations");

		}

		return allLevelsComplete;



	}

	public void Share () {

		ShareHelper.ShareImagePath (_levelController.ShareText, _levelController.ThumbnailPath);

	}
}
