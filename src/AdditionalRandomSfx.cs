/*
 * Plays one randomly chosen clip at this object's position and full volume when an OnPlaySound
 * message arrives. It uses the AudioManager channel named by audioChannel when one is set, and the
 * static player otherwise.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AdditionalRandomSfx : UnityEngine.MonoBehaviour
{
	public UnityEngine.AudioClip[] clips;
	public string audioChannel;

	public AdditionalRandomSfx()
	{
		this.clips = new UnityEngine.AudioClip[0];
	}
	public virtual void OnPlaySound()
	{
		// An empty clip list makes the message do nothing.
		if (this.clips.Length == 0)
			return;
		UnityEngine.AudioClip a = this.clips[UnityEngine.Random.Range(0, this.clips.Length)];
		if ((!(string.IsNullOrEmpty(this.audioChannel))))
			AudioManager.instance.PlayClipAtPoint(this.audioChannel, a, this.transform.position, 1f);
		else
			AudioManager.PlayClipAtPoint(a, this.transform.position, 1f);
	}
}
