using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Makes the audio mixer's sound-on or sound-off snapshot the current one.
/// </summary>
public class MixerSnapshotChanger : MonoBehaviour {

	[Header ("References")]

	[SerializeField] private AudioMixerSnapshot _soundOnSnapshot;
	[SerializeField] private AudioMixerSnapshot _soundOffSnapshot;

	[Header ("Properties")]

	[SerializeField] private float _transitionDuration = 0f;

	public void SetSoundOn () {

		_soundOnSnapshot.TransitionTo (_transitionDuration);
	}

	public void SetSoundOff () {

		_soundOffSnapshot.TransitionTo (_transitionDuration);
	}
}
