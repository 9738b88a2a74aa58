using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
[RequireComponent(typeof(AudioSource))]
public class PeriodicalSfx : MonoBehaviour
{
	public float period = 1f;

	public float fluctuation = 0.5f;

	public float probability = 1f;

	public string channel = null;

	public AudioClip[] clips = (AudioClip[])null;

	private int lastIndex = -1;

	public virtual IEnumerator Start()
	{
		// The first wait is half a period, with fluctuation, so sounds start earlier than the
		// regular spacing.
		yield return new UnityEngine.WaitForSeconds((period + UnityEngine.Random.Range(-fluctuation, fluctuation)) / 2);
		while (true)
		{
			int index = UnityEngine.Random.Range(0, clips.Length);
			// Rerolls to avoid playing the same clip twice in a row when more than one exists. The
			// reroll happens in the same frame.
			if (clips.Length > 1 && index == lastIndex) continue;
			lastIndex = index;
			AudioClip clip = clips[index];
			// A clip skipped by probability still counts as lastIndex, so it will not be picked
			// next. The skipped turn still waits a period, plus or minus fluctuation.
			if (UnityEngine.Random.value > probability)
			{
				yield return new UnityEngine.WaitForSeconds(period + UnityEngine.Random.Range(-fluctuation, fluctuation));
				continue;
			}
			audio.clip = clip;
			AudioManager.instance.Play(channel, audio);
			// The gap counts from clip start, so it is the clip length plus period plus or minus
			// fluctuation.
			yield return new UnityEngine.WaitForSeconds(clip.length + period + UnityEngine.Random.Range(-fluctuation, fluctuation));
		}
	}

	public virtual void Main()
	{
	}
}
