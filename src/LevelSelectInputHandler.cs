/*
 * Loads scenes for the level select screens, building names from numbers. For example, level "5"
 * loads "Level5", and from set 2 the previous button loads "LevelSelect1".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelectInputHandler : MonoBehaviour {
    [Header("Properties")]

    [SerializeField] private int SetNumber = 1;

	public void OnLevelSelectButtonPressed(string level) {
		SceneManager.LoadScene("Level" + level);
	}

	public void OnNextSetButtonPressed() {
        // Set 1 goes to set two and set 2 goes to set three, each behind its unlock flag; any
        // other set returns to the title.
        switch (SetNumber) {
            case 1:
                LoadSetTwo();
                break;
            case 2:
                LoadSetThree();
                break;
            default:
                OnExitToMainMenuButtonPressed();
                break;
        }
	}

    private void LoadSetTwo() {
        if (Preferences.Instance.IsSetTwoUnlocked) {
            SceneManager.LoadScene("LevelSelect" + (SetNumber + 1));
        } else {
            SceneManager.LoadScene("UnlockLevelSet2Screen");
        }
    }

    private void LoadSetThree() {
        if (Preferences.Instance.IsSetThreeUnlocked) {
            SceneManager.LoadScene("LevelSelect" + (SetNumber + 1));
        } else {
            SceneManager.LoadScene("UnlockLevelSet3Screen");
        }
    }

	public void OnPreviousSetButtonPressed() {
        // With SetNumber 1 this loads "LevelSelect0".
        SceneManager.LoadScene("LevelSelect" + (SetNumber - 1));
	}

	public void OnExitToMainMenuButtonPressed() {
		SceneManager.LoadScene("Title");
	}
}
