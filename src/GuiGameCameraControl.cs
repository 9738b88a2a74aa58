/*
 * Moves the game camera from touch input. One pointer drags the view so the ground point under the
 * finger stays put; two pointers pinch-zoom through CameraZoomWheelControl and shift the view
 * toward the pinch middle. Pointer ids are tracked in two slots, and releasing the first promotes
 * the second. Screen points are projected onto a horizontal plane at FlatTerrain's height, and
 * each move sends OnChangePosition to keep the view in bounds.
 */
using UnityEngine;

public class GuiGameCameraControl : MonoBehaviour {
	public float ZoomFactor = 0.04f;
	
	/// <summary>
	/// -1 marks a free slot; the second slot is only filled while the first is held.
	/// </summary>
	private int m_FirstTouch = -1;
	private int m_SecondTouch = -1;
	private Plane m_Plane;
	private Vector3 m_FirstTouchPos;
	private Vector3 m_SecondTouchPos;
	/// <summary>
	/// Screen distance between the two touches at the last pinch step.
	/// </summary>
	private float m_PreviousDistance;
	private CameraZoomWheelControl m_Control;
	private CameraKeepTerrainInView m_KeepInViewScript;
	/// <summary>
	/// Ground point grabbed when the drag began.
	/// </summary>
	private Vector3 m_StartPoint;

	public static GuiGameCameraControl Instance = null;

	void Awake()
	{
		Instance = this;
	}
	void OnDestroy()
	{
		Instance = null;
	}

	public bool IsPitching()
	{
		return (m_SecondTouch >= 0) && (m_FirstTouch >= 0);
	}
	public bool IsDragging()
	{
		return (m_FirstTouch >= 0);
	}
	void Start () {
		m_KeepInViewScript = GetComponent(typeof(CameraKeepTerrainInView)) as CameraKeepTerrainInView;

		// Registered at priority 0.8.
		PointerManager.instance.AddInputListener(0.8f, OnInputDelegate);
		Transform planeTr = GameObject.Find("FlatTerrain").transform;
		m_Plane = new Plane(Vector3.up, planeTr.position);
		
		m_Control = GameObject.Find("Controller").GetComponent<CameraZoomWheelControl>();
	}

	void OnApplicationPause(bool pause)
	{
		// make sure we don't keep active touches, eg sleep with the finger pressed
		m_FirstTouch = -1;
		m_SecondTouch = -1;
	}
	
	private void OnInputDelegate(POINTER_INFO ptr)
	{
		// Released pointers, and all pointers while UI blocks input, fall through to the release
		// branch.
		if(ptr.active && !UIManager.instance.blockInput)
		{
			if(m_FirstTouch < 0)
			{
				// register first touch, make sure it didn't hit UI Menu, otherwise might conflict with other inputs
				if (!UIManager.instance.DidPointerHitUI(ptr.id))
				{
					m_FirstTouch = ptr.id;
					m_FirstTouchPos = ptr.devicePos;
					m_StartPoint = castOnGround(ptr.devicePos);
				}
			}
			else if(m_SecondTouch < 0)
			{
				// More events from the first pointer while it is the only one are treated as a
				// drag.
				if(ptr.id != m_FirstTouch)
				{
					m_SecondTouch = ptr.id;
					m_SecondTouchPos = ptr.devicePos;
					m_PreviousDistance = Vector3.Distance(m_FirstTouchPos, m_SecondTouchPos);
				}
				else
				{
					OnCameraDrag(ref ptr);
				}
			}
			else
			{
				// all logic for the two touches go here
				ScaleView(ptr);
			}
		}
		else
		{
			if(m_FirstTouch == ptr.id)
			{
				// If no second touch exists, this copies -1 and frees both slots.
				m_FirstTouch = m_SecondTouch;
				m_FirstTouchPos = m_SecondTouchPos;
				m_SecondTouch = -1;
			}
			else if(m_SecondTouch == ptr.id)
			{
				m_SecondTouch = -1;
			}
			if(m_FirstTouch != -1)
			{
				// Re-anchors on the remaining finger so the drag continues without a jump.
				m_StartPoint = castOnGround(m_FirstTouchPos);
			}
		}
	}
	void ScaleView (POINTER_INFO ptr) {
		Vector3 middle = Vector3.zero;
		if(ptr.id == m_FirstTouch)
		{
			// The middle is projected from positions before this update; centerView compares it
			// with the midpoint after, so the ground under the pinch center stays fixed.
			middle = castOnGround((m_FirstTouchPos + m_SecondTouchPos)/2.0f);
			m_FirstTouchPos = ptr.devicePos;
		}
		else if(ptr.id == m_SecondTouch)
		{
			middle = castOnGround((m_FirstTouchPos + m_SecondTouchPos)/2.0f);
			m_SecondTouchPos = ptr.devicePos;
		}
		// Stays zero when the event matches neither tracked touch.
		if(middle == Vector3.zero)
		{
			// one of the events didn't pass for didPointerHitUI test, not handling it
			return;
		}
		
		float distance = Vector3.Distance(m_FirstTouchPos, m_SecondTouchPos);
		// Positive when the fingers close; for example, 300 to 250 pixels passes 50 × 0.04 = 2 to
		// zoom.
		float delta = m_PreviousDistance - distance;
		m_PreviousDistance = distance;
		// zoom
		m_Control.zoom(delta * ZoomFactor);
		// offset position towards the touch middle
		centerView(middle);
		
		// keep view in bounds
		m_Control.SendMessage("OnChangePosition", SendMessageOptions.DontRequireReceiver);
	}
	private void OnCameraDrag(ref POINTER_INFO ptr)
	{
		m_FirstTouchPos = ptr.devicePos;
		Vector3 curr = castOnGround(ptr.devicePos);
		// For example, grabbing (10,0,5) with the finger now over (12,0,5) moves the camera by
		// (-2,0,0).
		transform.position = transform.position + (m_StartPoint - curr);
		// keep view in bounds
		m_Control.SendMessage("OnChangePosition", SendMessageOptions.DontRequireReceiver);
	}
	void OnCameraMove()
	{
		m_KeepInViewScript.OnChangePosition();
	}
	private void centerView(Vector3 middle)
	{
		Vector3 now = castOnGround( (m_FirstTouchPos+m_SecondTouchPos) / 2.0f );
		transform.position += (middle-now);
	}
	
	private Vector3 castOnGround(Vector3 point)
	{
		Ray ray = Camera.main.ScreenPointToRay(point);
		return castOnGround(ray);
	}
	private Vector3 castOnGround(Ray ray)
	{
		float dist;
		// The hit result is not checked; the point at whatever distance Raycast reports is
		// returned.
		m_Plane.Raycast(ray, out dist);
		return ray.GetPoint(dist);
	}
}
