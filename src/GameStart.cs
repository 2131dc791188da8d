using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits beside Preferences in the first scene: shows the cookies notice until it has been seen,
/// and goes straight to the title after that.
/// </summary>
public class GameStart : MonoBehaviour {

	private void Start () {

		if (Preferences.Instance.HasCookiesMessageBeenShown) {

			SceneManager.LoadScene ("Title");

		} else {

			SceneManager.LoadScene ("Cookies");
		}
	}
}
