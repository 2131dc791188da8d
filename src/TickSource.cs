using UnityEngine;

using System.Collections;

/// <summary>
/// Turns a dial's turn into ticks: each _degreesPerTick of the turn sends every receiver its message
/// once, and the receivers check their hands at the end of that frame.
/// </summary>
public class TickSource : MonoBehaviour {

	[Header ("References")]

	// Clocks or ProtoTick hands; _messages [i] is what _receivers [i] gets on each tick.
	[SerializeField] private GameObject[] _receivers;
	[SerializeField] private TickMessage[] _messages;
	[SerializeField] private PetalRotation _petalRotation;

	[Header ("Properties")]

	[SerializeField] private int _degreesPerTick = 45;
	[SerializeField] private float _petalDuration = 0.5f;

	/// <summary>
	/// Positive degrees are anti-clockwise and send reverse ticks. A turn past half a circle is taken
	/// the short way round, e.g. 315 is 45 clockwise.
	/// </summary>
	public void RotateMappingBy (int degrees) {

		if (degrees > 180) {

			degrees -= 360;

		} else if (degrees < -180) {

			degrees += 360;
		}

		int ticks = degrees / _degreesPerTick;

		// All ticks go out in this frame, so each HandMover resolves them as one move in its LateUpdate.
		for (int tick = 0; tick < Mathf.Abs (ticks); tick++) {

			for (int i = 0; i < _receivers.Length; i++) {

				_messages [i].ReverseTick = ticks > 0;

				_receivers [i].SendMessage ("ReceiveTick", _messages [i], SendMessageOptions.DontRequireReceiver);
			}
		}

		if (ticks != 0) {

			StartCoroutine ("SendHandCorrect");
		}

		if (_petalRotation != null) {

			_petalRotation.StartRotation (degrees, _petalDuration);
		}
	}

	private IEnumerator SendHandCorrect () {

		// After this frame's LateUpdate, where the hands resolve their moves.
		yield return new WaitForEndOfFrame ();

		foreach (GameObject receiver in _receivers) {

			receiver.SendMessage ("HandCorrect", SendMessageOptions.DontRequireReceiver);
		}

		StopCoroutine ("SendHandCorrect");
	}
}
