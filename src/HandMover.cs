using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (Interpolation))]
public class HandMover : MonoBehaviour {

	[Header ("References")]

	[SerializeField] private Interpolation _tickInterpolation;

	[SerializeField] private ProgressBar _progressBar;

	// Used for Lerping the clock face round
	private float _oldAngle;
	private float _newAngle;
	private float _movementTimer;
	private float _movementAlpha;
	private int _positionDelta;

	[Header ("Properties")]

	[SerializeField]
	private int _currentPosition = 8;

	[SerializeField]
	private float _movementDuration = 0.5f;

	// Use this for initialization
	void Start () {

	}

	public void SetPosition (int position) {

		_currentPosition = position;

		// Each position is 45 degrees clockwise, so 8 positions make a full turn; 8 gives -360,
		// the same as 0.
		float angle = -position * 45;

		transform.localRotation = Quaternion.Euler (new Vector3(0f, 0f,  angle));

		_progressBar.SetValue (GetProgress ());

	}

	public bool IsSolved () {

		// Exact compare works because the bar is set from GetProgress, which is exactly 1 at
		// position 8.
		return _progressBar.GetValue () == 1f;

	}

	private float GetProgress () {

		// Progress peaks at 1 only at position 8 (4/4) and is 0 at position 4, the opposite side.
		return Mathf.Abs (4f - _currentPosition) / 4f;

	}

	private float GetAngle () {

		return _oldAngle - (_positionDelta * 45f);

	}

	// Ensures using HandCorrect (and other) accessor function works with only one delta change per frame
	private void LateUpdate () {

		// Moves from the same frame add into _positionDelta and resolve together once here, so one
		// frame yields one animation.
		if (_positionDelta != 0) {

			ResolveMove ();

			_positionDelta = 0;

		}
	}

	private void NormalisePosition () {

		// Keeps positions in 1..8, e.g. 10 becomes 2 and 0 becomes 8.
		while (_currentPosition > 8) {

			_currentPosition -= 8;

		}

		while (_currentPosition < 1) {

			_currentPosition += 8;
		}


	}

	private float NormaliseAngle (float angle) {

		while (angle < 0f) {

			angle += 360f;

		}

		while (angle > 360f) {

			angle -= 360f;

		}

		return angle;

	}

	public void MoveToPosition (int position) {

		// Work out the number of moves
		int difference = position - _currentPosition;

		Move (difference, false);

	}

	public void Move (int positions, bool reverse) {

		_positionDelta += reverse ? -positions : positions;

	}

	private void ResolveMove () {

		StartMovement ();

		// Reset currentPosition
		_currentPosition += _positionDelta;

		// Normalise currentPosition
		NormalisePosition();

		// Update the progress bar
		_progressBar.ChangeValue (GetProgress());

	}

	private void StartMovement () {

		// The start is the angle of _currentPosition, read before it changes, so a move that comes
		// while another is still shown ends on a step too.
		_oldAngle = -_currentPosition * 45f;

		_newAngle = GetAngle ();

		_movementAlpha = 0f;
		_movementTimer = 0f;

		StopCoroutine ("MoveHand");
		StartCoroutine ("MoveHand");

	}

	private IEnumerator MoveHand () {

		while (_movementAlpha < 1f) {

			_movementTimer += Time.deltaTime;

			_movementAlpha = _movementTimer / _movementDuration;

			 transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, InterpolateAngles ()));

			yield return null;

		}

		// Sets the exact target, because the last frame's alpha can pass 1.
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, _newAngle));

		StopCoroutine ("MoveHand");
	}

	private float InterpolateAngles () {

		return _tickInterpolation.Apply (_oldAngle, _newAngle, _movementAlpha);
	}
}
