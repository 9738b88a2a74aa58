/*
 * Gives a sprite child and an optional "Shadow" child one shared random depth offset on Awake,
 * then mirrors the sprite to match each new heading that Movement reports through its rotate
 * listener.
 */
using UnityEngine;

[System.Serializable]
public class Billboard : MonoBehaviour
{
	public bool faceCamera;

	public float minShift;

	public float maxShift;

	private Vector3 defaultDirection;

	private float defaultScale;

	private Transform shadow;

	private Transform child;
	public Billboard()
	{
		faceCamera = true;
		minShift = -1f;
		maxShift = -0.7f;
	}

	public virtual void Awake()
	{
		defaultDirection = -transform.right;
		if (shadow == null)
		{
			shadow = transform.Find("Shadow");
		}
		// The sprite is the first child unless that child is the shadow, in which case it is the
		// second.
		child = transform.GetChild(0);
		if (child == shadow)
		{
			child = transform.GetChild(1);
		}
		float shift = Random.Range(minShift, maxShift);
		child.Translate(0, 0, shift);
		if (shadow != null)
		{
			shadow.Translate(0, 0, shift);
		}
		defaultScale = child.transform.localScale.x;
		if (faceCamera)
		{
			child.transform.rotation = Camera.mainCamera.transform.rotation;
		}
	}

	public virtual void Start()
	{
		GetComponent<Movement>().AddRotateListener(Recalculate);
	}

	public virtual void Recalculate(Vector3 forward)
	{
		float scaleX = 0;
		float a = Vector3.Dot(defaultDirection, forward);
		if (faceCamera)
		{
			child.transform.rotation = Camera.mainCamera.transform.rotation;
		}
		if (shadow != null)
		{
			shadow.rotation = Quaternion.Euler(0, 0, 0);
		}
		// A dot product above 0.5 restores the original x scale and one below -0.5 mirrors it; in
		// between the scale is left as it is, so a heading at 90 degrees to the start (dot 0)
		// changes nothing.
		if (a < -0.5f)
		{
			scaleX = -defaultScale;
		}
		else
		{
			if (!(a > 0.5f))
			{
				return;
			}
			scaleX = defaultScale;
		}
		float x = scaleX;
		Vector3 localScale = child.transform.localScale;
		localScale.x = x;
		child.transform.localScale = localScale;
	}

	public virtual void Main()
	{
	}
}
