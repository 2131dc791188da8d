/*
 * Shows or hides the level-complete buttons. Disable makes every fader transparent at once and
 * stops the three button images taking clicks. Enable fades the panels to opaque over the given
 * duration but makes the buttons clickable immediately.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCompleteUIController : MonoBehaviour {

	[SerializeField]
	private Image ExitButton;

	[SerializeField]
	private Image NextButton;

	[SerializeField]
	private Image ShareButton;

	[SerializeField]
	private FadePanel[] PanelFaders;

	[SerializeField]
	private Interpolation FadeLerp;

	public void Disable () {

		foreach (FadePanel panel in PanelFaders) {

			panel.SetAlpha (0f);

		}

		ExitButton.raycastTarget = false;
		NextButton.raycastTarget = false;
		ShareButton.raycastTarget = false;

	}

	public void Enable (float duration) {

		foreach (FadePanel panel in PanelFaders) {

			panel.FadeTo (1f, duration);

		}

		ExitButton.raycastTarget = true;
		NextButton.raycastTarget = true;
		ShareButton.raycastTarget = true;

	}


}
