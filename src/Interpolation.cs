/*
 * Eases between two values by scaling their difference with an AnimationCurve. For example, a
 * curve giving 0.8 at alpha 0.5 yields 80% of the way.
 */
using UnityEngine;

public class Interpolation : MonoBehaviour {

	[Header ("Properties")]
	[Tooltip ("Determines the Interpolation shape")]
	[SerializeField]
	private AnimationCurve _interpolationCurve;

	public float Apply (float start, float end, float alpha) {

		return start + (end - start) * Evaluate (alpha);

	}

	public float Evaluate (float alpha) {

		return _interpolationCurve.Evaluate (alpha);

	}
}
