/*
 * Picks a random clip from clips for the AudioSource and can schedule the object's removal after
 * that clip's length.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(AudioSource))]
public class RandomSfx : MonoBehaviour
{
	public AudioClip[] clips = (AudioClip[])null;

	public bool autoDestruct = false;

	public virtual void OnPlaySound()
	{
		if (clips.Length == 0) return;
		audio.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
		if (autoDestruct)
		{
			// With autoDestruct, removal is scheduled through Recycling after the chosen clip's
			// full length.
			Recycling.Destroy(gameObject, audio.clip.length);
		}
	}

	public virtual void Reset()
	{
		if (audio.clip)
		{
			// Seeds the clip list with the AudioSource's current clip when the component is reset.
			clips = (new AudioClip[]
			{
				audio.clip
			});
		}
	}

	public virtual void OnEnable()
	{
		// Plays only when the AudioSource is set to play on awake, choosing a new random clip each
		// time the object is enabled.
		if (!audio.playOnAwake) return;
		this.OnPlaySound();
		audio.Play();
	}

	public virtual void Main()
	{
	}

}
