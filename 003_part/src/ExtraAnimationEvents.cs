using UnityEngine;

[System.Serializable]
public class ExtraAnimationEvents : MonoBehaviour
{
	public EventDesc[] events;

	private Animation anim;

	private float lastT;
	public ExtraAnimationEvents()
	{
	}

	public virtual void Awake()
	{
		anim = (Animation)GetComponentInChildren(typeof(Animation));
		if (anim == null)
		{
			enabled = false;
		}
	}

	/// <summary>
	/// Fires each event whose time lies in the range just after lastT up to now. Time wraps on
	/// looping, so events right after a wrap can be skipped.
	/// </summary>
	public virtual void FixedUpdate()
	{
		float time = anim[anim.clip.name].time % anim.clip.length;
		EventDesc ui;
		int i = 0;
		EventDesc[] array = events;
		for (int len = array.Length; i < len; i++)
		{
			ui = array[i];
			if (!(ui.time <= lastT) && !(ui.time > time))
			{
				SendMessage(ui.functionName);
			}
		}
		lastT = time;
	}

	public virtual void Main()
	{
	}
}
