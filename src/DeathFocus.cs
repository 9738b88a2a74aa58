/*
 * When the last living attacker is killed, slows time and points the main camera's
 * SmoothLookAtAndZoom at this object or a named child, then releases both after focusTime.
 * ReleaseFocus undoes the focus only if the camera still tracks this object's target, so a newer
 * focus is left alone.
 */
using UnityEngine;

[System.Serializable]
public class DeathFocus : MonoBehaviour
{
	public Vector3 relativePosition;

	public Space positionSpace;

	public float fieldOfView;

	public float timeScale;

	public float focusTime;

	public string targetName;

	private Transform target;
	public DeathFocus()
	{
		relativePosition = new Vector3(0, 10, -20);
		fieldOfView = 30f;
		timeScale = 0.25f;
		focusTime = 0.7f;
	}

	public virtual void Awake()
	{
		GetComponent<DamageReceiver>().AddKillListener(OnKilled);
	}

	public virtual void OnKilled(DamageReceiver dr, DamageInfo dmg)
	{
		DamageReceiver component;
		SmoothLookAtAndZoom smoothLookAtAndZoom;
		int i = 0;
		GameObject[] array = GameObject.FindGameObjectsWithTag("Attacker");
		for (int len = array.Length; i < len; i++)
		{
			component = array[i].GetComponent<DamageReceiver>();
			// Any attacker still above zero health means this is not the final kill, so nothing
			// happens.
			if (component && component.health > 0)
			{
				return;
			}
		}
		GuiTimeControlInterface.InterfaceInstance.SetSlomo(timeScale, GuiTimeControlInterface.ESlomoReason.DeathFocus);
		smoothLookAtAndZoom = Camera.main.GetComponent<SmoothLookAtAndZoom>();
		if (!smoothLookAtAndZoom)
		{
			smoothLookAtAndZoom = (SmoothLookAtAndZoom)Camera.main.gameObject.AddComponent(typeof(SmoothLookAtAndZoom));
		}
		if (positionSpace == Space.Self)
		{
			// In Self space the offset follows this object's rotation; for example, a 180 degree
			// turn about y moves the default (0,10,-20) to (0,10,20).
			smoothLookAtAndZoom.relativePosition = transform.TransformDirection(relativePosition);
		}
		else
		{
			smoothLookAtAndZoom.relativePosition = relativePosition;
		}
		smoothLookAtAndZoom.fieldOfView = fieldOfView;
		if (targetName == string.Empty)
		{
			target = transform;
		}
		else
		{
			target = transform.Find(targetName);
		}
		smoothLookAtAndZoom.setTarget(target);
		// Invoke counts scaled time, so at the default 0.25 time scale the 0.7 second focus lasts
		// 2.8 real seconds.
		Invoke("ReleaseFocus", focusTime);
	}

	public virtual void OnDestroy()
	{
		ReleaseFocus();
	}

	public virtual void ReleaseFocus()
	{
		if (!Camera.main)
		{
			return;
		}
		SmoothLookAtAndZoom smoothLookAtAndZoom = (SmoothLookAtAndZoom)Camera.main.GetComponent(typeof(SmoothLookAtAndZoom));
		if (smoothLookAtAndZoom && smoothLookAtAndZoom.target == target)
		{
			smoothLookAtAndZoom.setTarget((Transform)null);
			smoothLookAtAndZoom.autodestruct = true;
			smoothLookAtAndZoom = null;
			GuiTimeControlInterface.InterfaceInstance.SetSlomo(1f, GuiTimeControlInterface.ESlomoReason.DeathFocus);
		}
	}

	public virtual void Main()
	{
	}
}
