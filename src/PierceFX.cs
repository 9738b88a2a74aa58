/*
 * Plays a random clip from sfx at the object's position when its DamageReceiver reports a kill,
 * using the set channel and volume; an empty array plays nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class PierceFX : MonoBehaviour
{
	public AudioClip[] sfx = (AudioClip[])null;

	public float volume = 1f;

	public string audioChannel = null;

	public virtual void Awake()
	{
		GetComponent<DamageReceiver>().AddKillListener(new CompilerGenerated.KillListener(this.OnKilled));
	}

	public virtual void OnKilled(DamageReceiver dr, DamageInfo dmg)
	{
		if (sfx.Length > 0)
		{
			AudioClip clip = sfx[UnityEngine.Random.Range(0, sfx.Length)];
			AudioManager.instance.PlayClipAtPoint(audioChannel, clip, transform.position, volume);
		}
	}

	public virtual void Main()
	{
	}

}
