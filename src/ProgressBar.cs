using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a hand's progress to position 8 as the fill of this object's Image.
/// </summary>
[RequireComponent (typeof(Image))]
[RequireComponent (typeof(Interpolation))]
public class ProgressBar : MonoBehaviour {

	[Header ("Properties")]
	[SerializeField]
	private float ChangeDuration = 0.5f;
	private Image _fillImage;
	private Interpolation _fillLerp;
	private float _value;
	private float _startFill;
	private float _timer;
	private float _timeAlpha;

	private void Awake () {

		_fillImage = GetComponent<Image> ();

		_fillLerp = GetComponent<Interpolation> ();
	}

	public void SetValue (float value) {

		_value = value;

		_fillImage.fillAmount = value;
	}

	/// <summary>
	/// The last value set, even while the fill is still animating toward it.
	/// </summary>
	public float GetValue () {

		return _value;
	}

	/// <summary>
	/// Starts from the fill shown now, so a change can take over partway through another.
	/// </summary>
	public void ChangeValue (float value) {

		_value = value;

		_startFill = _fillImage.fillAmount;

		_timer = 0f;

		_timeAlpha = 0f;

		StopCoroutine ("Fill");
		StartCoroutine ("Fill");
	}

	private IEnumerator Fill () {

		while (_timeAlpha < 1f) {

			_timer += Time.deltaTime;

			_timeAlpha = _timer / ChangeDuration;

			// The last step is pinned to the value
			_fillImage.fillAmount = _timeAlpha >= 1f ? _value : _fillLerp.Apply (_startFill, _value, _timeAlpha);

			yield return null;
		}

		StopCoroutine ("Fill");
	}
}
