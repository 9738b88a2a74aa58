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
	/// Fires each event whose time lies in the range just after lastT up to now. When time wraps on
	/// looping, that range runs on to the clip's end and from its start.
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
			if (time >= lastT ? (ui.time > lastT && ui.time <= time) : (ui.time > lastT || ui.time <= time))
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
