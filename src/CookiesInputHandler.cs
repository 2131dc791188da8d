/*
 * Records that the cookies message has been shown, then loads the Title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CookiesInputHandler : MonoBehaviour {

	public void OnGotItClicked () {

		Preferences.Instance.HasCookiesMessageBeenShown = true;

		SceneManager.LoadScene ("Title");

	}
}
