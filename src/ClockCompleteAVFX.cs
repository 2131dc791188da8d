/*
 * Plays one clip picked at random from _sfx as soon as it is spawned, then destroys its own object
 * once the clip's length has passed.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class ClockCompleteAVFX : MonoBehaviour {

	[Header ("References")]

	[SerializeField]
	private AudioClip[] _sfx;

	private AudioSource _aSource;

	private void Awake () {

		_aSource = GetComponent<AudioSource> ();

		_aSource.clip = _sfx [UnityEngine.Random.Range (0, _sfx.Length)];
	}

	private void Start () {

		_aSource.Play ();

		Destroy (this.gameObject, _aSource.clip.length);

	}





}
