/*
 * Component holding an array of audio clips; its kill handler does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class KillSfx : MonoBehaviour
{
	public AudioClip[] clips = (AudioClip[])null;

	public KillSfx()
	{
	}

	public virtual void OnKilled()
	{
	}

	public virtual void Main()
	{
	}

}
