/*
 * Plays a positive or negative one-shot button sound through an AudioSource, but only while the
 * Sound preference is on.
 */
using UnityEngine;

public class ButtonSFXHandler : MonoBehaviour 
{
	[SerializeField]
	private AudioSource aSource;
	[SerializeField]
	private AudioClip positiveSFX;
	[SerializeField]
	private AudioClip negativeSFX;
	
	void Start () 
	{
		// Overwrites any inspector-assigned source with the AudioSource on this same object.
		aSource = GetComponent<AudioSource>();
	}

	public void PlayPositiveButtonSFX()
	{
		if(Preferences.Instance.Sound)
		{
			aSource.PlayOneShot(positiveSFX);
		}
	}

	public void PlayNegativeButtonSFX()
	{
		if(Preferences.Instance.Sound)
		{
			aSource.PlayOneShot(negativeSFX);
		}
	}
}
