/*
 * Drives one puzzle clock that has up to three hands. Start finds the LevelController by tag and
 * places each hand at its start position. ReceiveTick queues one-step moves on the hands, and
 * HandCorrect checks whether every present hand is solved. Once solved, the clock marks itself
 * complete, tells the LevelController, spawns a ripple effect and spins its face and centre. When
 * a hand later reads unsolved, LateUpdate spawns the not-complete effect and eases the face and
 * centre back with the ReturnLerp curve. Hands left unassigned are skipped and count as solved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(Interpolation))]
public class Clock : MonoBehaviour {

	[Header ("References")]

	[SerializeField]
	private HandMover BigHand;

	[SerializeField]
	private HandMover MediumHand;

	[SerializeField]
	private HandMover SmallHand;

	[SerializeField]
	private GameObject ClockCompleteAVFX;

	[SerializeField]
	private GameObject ClockNotCompleteAVFX;

	[SerializeField]
	private Transform ClockFace;

	[SerializeField]
	private Transform ClockCentre;

	[SerializeField]
	private Interpolation ReturnLerp;

	private float _returnTimer;
	private float _faceStartAngle;
	private float _centreStartAngle;
	/// <summary>
	/// This angle is never assigned here, so it stays at 0 and the centre eases back to 0 degrees
	/// while the face eases to 360.
	/// </summary>
	private float _centreEndAngle;
	private LevelController _levelController;
	/// <summary>
	/// With the default HandMover progress of |4 - position| / 4, position 8 gives progress 1, so a
	/// clock starting at 8, 8, 8 is already solved.
	/// </summary>
	private bool _clockCompleteOnStart;

	[Header ("Properties")]

	[SerializeField]
	private int BigHandStart = 8;

	[SerializeField]
	private int MediumHandStart = 8;

	[SerializeField]
	private int SmallHandStart = 8;

	[SerializeField]
	private float RotationSpeedOnComplete = 90f;

	[SerializeField]
	private float ReturnDuration = 0.5f;

	private float _returnAlpha = 1f;
	private float _faceEndAngle = 360f;

	// isComplete is used in LevelController to determine if all clocks are complete
	public bool IsComplete { get; private set; }

	// Use this for initialization
	public void Start () {

		// Start needs a scene object tagged LevelController that carries that component.
		_levelController = GameObject.FindGameObjectWithTag ("LevelController").GetComponent<LevelController> ();

		_clockCompleteOnStart = BigHandStart == 8 && MediumHandStart == 8 && SmallHandStart == 8;

		if (BigHand != null) {

			BigHand.SetPosition (BigHandStart);
		}

		if (MediumHand != null) {

			MediumHand.SetPosition (MediumHandStart);

		}

		if (SmallHand != null) {

			SmallHand.SetPosition (SmallHandStart);

		}

		// A clock whose start positions are already solved completes immediately.
		HandCorrect ();
	}

	private void LateUpdate () {

		// Completion is lost here as soon as any hand reads unsolved, but it is only gained
		// through HandCorrect.
		if (IsComplete && !AreAllHandsCorrect ()) {


			StopCompletedAnimation ();

		}
	}

	public void ResetPositions () {

		if (BigHand != null) {

			BigHand.MoveToPosition (BigHandStart);

		}

		if (MediumHand != null) {

			MediumHand.MoveToPosition (MediumHandStart);

		}

		if (SmallHand != null) {

			SmallHand.MoveToPosition (SmallHandStart);

		}

		// A clock that starts solved returns to a solved state on reset, so its completed
		// animation keeps running.
		if (!_clockCompleteOnStart) {

			StopCompletedAnimation ();
		}
	}

	// HandCorrect completes the clock if all hands are in the correct position
	public void HandCorrect () {

		if (AreAllHandsCorrect ()) {

			GenerateRipple();
		}
	}

	/// <summary>
	/// An unassigned hand counts as correct, so a clock with no hands always passes.
	/// </summary>
	private bool AreAllHandsCorrect () {

		bool isAllOK = true;

		if (BigHand != null) {

			if (!BigHand.IsSolved ()) {

				isAllOK = false;
			}
		}

		if (MediumHand != null) {

			if (!MediumHand.IsSolved ()) {

				isAllOK = false;

			}

		}

		if (SmallHand != null) {

			if (!SmallHand.IsSolved ()) {

				isAllOK = false;

			}
		}

		return isAllOK;

	}

	private void GenerateRipple () {

		IsComplete = true;

		// Any return easing still in progress is stopped first so that it does not fight the spin.
		StopCoroutine ("ClockNotComplete");

		StartCoroutine ("ClockCompleted");

		_levelController.OnClockComplete ();

		// Spawn a firework
		GameObject fX = Instantiate (ClockCompleteAVFX, this.transform.position, Quaternion.identity) as GameObject;
		// The effect prefab must carry a Ripple component, which is triggered with the clock's x
		// scale.
		fX.GetComponent<Ripple> ().Trigger (this.transform.localScale.x);

	}

	// Find the new angle for the clock hand and rotate to it
	public void ReceiveTick (TickMessage tickMessage) {

		if (tickMessage.BigTick && BigHand != null) {

			// Each flag adds one step to its hand, negated for a reverse tick, and HandMover
			// applies the accumulated steps in its own LateUpdate.
			BigHand.Move (1, tickMessage.ReverseTick);

		}

		if (tickMessage.MediumTick && MediumHand != null) {

			MediumHand.Move (1, tickMessage.ReverseTick);

		}

		if (tickMessage.SmallTick && SmallHand != null) {

			SmallHand.Move (1, tickMessage.ReverseTick);

		}
	}

	private void StopCompletedAnimation () {

		// This guard means the not-complete effect spawns only once for each loss of completion.
		if (IsComplete) {

			Instantiate (ClockNotCompleteAVFX, this.transform.position, Quaternion.identity);

			IsComplete = false;

			StopCoroutine ("ClockCompleted");

			ReturnToCenter ();
		}
	}

	private IEnumerator ClockCompleted () {

		while (IsComplete) {

			// The face and centre spin in opposite directions at RotationSpeedOnComplete degrees
			// per second, so 90 gives a quarter turn each second.
			ClockFace.Rotate (new Vector3 (0f, 0f, RotationSpeedOnComplete * Time.deltaTime));

			ClockCentre.Rotate (new Vector3 (0f, 0f, -RotationSpeedOnComplete * Time.deltaTime));

			yield return null;
		}

		StopCoroutine ("ClockCompleted");

	}

	private void ReturnToCenter () {

		_returnTimer = 0f;
		_returnAlpha = 0f;

		// there's a weird bug with the face sometimes rotating from 360 back to zero so I need to normalise them

		_faceStartAngle = NormaliseAngle (ClockFace.localEulerAngles.z);
		_centreStartAngle = NormaliseAngle (ClockCentre.localEulerAngles.z);

		StartCoroutine ("ClockNotComplete");

	}

	/// <summary>
	/// Angles are brought into the range 0 to 360: for example, -90 becomes 270 and 450 becomes 90,
	/// while 360 is left as it is.
	/// </summary>
	private float NormaliseAngle (float inputAngle) {

		while (inputAngle > 360f) {

			inputAngle -= 360f;

		}

		while (inputAngle < 0f) {

			inputAngle += 360f;

		}

		return inputAngle;
	}

	private IEnumerator ClockNotComplete () {

		while (_returnAlpha < 1f) {

			_returnTimer += Time.deltaTime;

			// For example, with ReturnDuration 0.5, alpha reaches 0.5 after 0.25 seconds.
			_returnAlpha = _returnTimer / ReturnDuration;

			if (_returnAlpha >= 1f) {

				// Make sure that we hit the final angle

				SetAngles (1f);

				StopCoroutine ("ClockNotCompleted");

			} else {

				SetAngles (_returnAlpha);

			}

			yield return null;
		}

		StopCoroutine ("ClockNotCompleted");

	}

	private void SetAngles (float alpha) {

		ClockFace.localRotation = Quaternion.Euler (0f, 0f, ReturnLerp.Apply (_faceStartAngle, _faceEndAngle, alpha));
		ClockCentre.localRotation = Quaternion.Euler (0f, 0f, ReturnLerp.Apply (_centreStartAngle, _centreEndAngle, alpha));

	}
}
