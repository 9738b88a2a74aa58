/*
 * Limits how many objects sharing a tag are audible at once. Extras are retagged with mutedTag and
 * muted when they wake, and when an audible one is destroyed, one muted object is unmuted and
 * given the active tag back.
 */
using System;

[System.Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.AudioSource))]

public class AudioSourceLimit : UnityEngine.MonoBehaviour
{
	public int maxActiveSources;
	public bool muteIfTimeStopped;
	public string mutedTag;
	string activeTag;

	public AudioSourceLimit()
	{
		this.maxActiveSources = 3;
		this.muteIfTimeStopped = true;
	}
	public virtual void Awake()
	{
		activeTag = this.gameObject.tag;
		// The count includes this object, so with maxActiveSources 3 the fourth object finds 4 and
		// is muted.
		if (activeSources() >= (maxActiveSources + 1))
		{
			this.gameObject.tag = mutedTag;
			this.audio.mute = true;
		}
	}
	public virtual int activeSources()
	{
		return UnityEngine.GameObject.FindGameObjectsWithTag(this.gameObject.tag).Length;
	}
	public virtual void OnDestroy()
	{
		if (this.gameObject.tag == activeTag)
		{
			UnityEngine.GameObject a = UnityEngine.GameObject.FindGameObjectWithTag(mutedTag);
			if (a)
			{
				((AudioSourceLimit)a.GetComponent(typeof(AudioSourceLimit))).audio.mute = false;
				a.tag = activeTag;
			}
		}
	}
	public virtual void Update()
	{
		// Stopped time mutes every instance; otherwise only objects still carrying the active tag
		// are unmuted, so muted extras stay silent.
		if (this.muteIfTimeStopped
					 && UnityEngine.Time.timeScale
					 == 0)
			this.audio.mute = true;
		else if (this.gameObject.tag == activeTag)
		{
			this.audio.mute = false;
		}
	}
}
