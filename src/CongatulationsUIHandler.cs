/*
 * Handles the final screen's buttons: Share posts a banner image with a message, and Continue
 * returns to the Title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CongatulationsUIHandler : MonoBehaviour {


	public void OnSharePressed () {

		ShareHelper.ShareImagePath ("I solved all the #Tickit puzzles! #TickitMaster ", "TickitMasterBanner.png");

	}
	
	public void OnContinuePressed () {

		SceneManager.LoadScene ("Title");

	}
}
