using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Image))]
[RequireComponent (typeof(Interpolation))]
public class FadePanel : MonoBehaviour {

	[Header ("Properties")]
	[SerializeField]
	private float InitialAlpha;
	private CanvasRenderer _panelRenderer;
	private Interpolation _fadeLerp;
	private float _startAlpha;
	private float _targetAlpha;
	private float _duration;
	private float _timer;
	private float _timeAlpha;

	private void Awake () {

		_panelRenderer = GetComponent<CanvasRenderer> ();

		_fadeLerp = GetComponent<Interpolation> ();
	}

	void Start () {

		SetAlpha (InitialAlpha);

	}

	/// <summary>
	/// Starting from the current alpha lets a new fade take over partway through an old one without
	/// a jump.
	/// </summary>
	public void FadeTo (float targetAlpha, float duration) {

		// Because it's possible we've faded to part of the way - the start alpha needs to be where we are now
		_targetAlpha = targetAlpha;

		_startAlpha = _panelRenderer.GetAlpha ();

		_duration = duration;

		_timer = 0f;

		_timeAlpha = 0f;

		// The running Fade is stopped first, as it shares these fields.
		StopCoroutine ("Fade");
		StartCoroutine ("Fade");


	}

	private IEnumerator Fade () {

		while (_timeAlpha < 1f) {

			_timer += Time.deltaTime;

			// Alpha is elapsed time over duration, e.g. 0.3s of 0.6s gives 0.5; the last step is
			// pinned to the curve end.
			_timeAlpha = _timer / _duration;

			if (_timeAlpha >= 1f) {

				// Make sure we hit the final alpha

				float endAlpha = _fadeLerp.Apply (_startAlpha, _targetAlpha, 1f);

				SetAlpha (endAlpha);



				StopCoroutine ("Fade");


			} else {


				float alpha = _fadeLerp.Apply (_startAlpha, _targetAlpha, _timeAlpha);

				SetAlpha (alpha);

			}

			yield return null;
		}

		StopCoroutine ("Fade");
	}

	public void SetAlpha (float alpha) {

		_panelRenderer.SetAlpha (alpha);
	}
}
