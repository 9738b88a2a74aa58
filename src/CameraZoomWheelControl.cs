/*
 * Zooms the camera with the mouse wheel, with momentum. OnGUI adds scroll input to dampingDelta.
 * Update feeds that value to zoom, sends OnChangePosition, and then multiplies it by damping so
 * the zoom eases out. An orthographic camera changes its size, clamped to 4 to 10. A perspective
 * camera changes its height within minAltitude and maxAltitude and slides along Z so the view
 * keeps its aim.
 */
using System;
using UnityEngine;


#pragma warning disable 168
#pragma warning disable 219

[Serializable]
public class ZoomLevel
{

    public int screenWidth;
    public float altitude;
    
}

[Serializable]
[RequireComponent(typeof(Camera))]
	public class CameraZoomWheelControl : MonoBehaviour
	{
		public float minAltitude;
        public ZoomLevel[] minAltitudeLevels;
		public float maxAltitude;
		public float speed;
		public float damping;

		private float dampingDelta;
		private bool pause;
		
		public float skew;
		
		public CameraZoomWheelControl()
		{
			speed = 0.1f;
			damping = 0.9f;
			skew = 1.0f;
		}
		
		public virtual void Awake()
		{
            // Every entry whose screenWidth fits the screen overwrites minAltitude, so the last
            // fitting entry wins. Example: entries {800: 10, 1280: 14} on a 1024-wide screen give
            // 10.
            foreach (ZoomLevel obj in minAltitudeLevels)
				if (obj.screenWidth <= Screen.width)
					minAltitude = obj.altitude;
		}
		
		public virtual void OnGUI()
		{
			GUI.depth = 20;
			if (Event.current.type == EventType.ScrollWheel)
			{
				dampingDelta += Event.current.delta.y * speed;
			}
			// When the GUI has consumed the current event, Update skips zooming.
			pause = Event.current.type == EventType.Used;
		}
		
		public virtual void Update()
		{
			if (pause)
			{
				return;
			}
			if (Mathf.Approximately(dampingDelta, 0.0f))
			{
				return;
			}
			zoom(dampingDelta);
			if (!Mathf.Approximately(dampingDelta, 0.0f))
			{
				SendMessage("OnChangePosition");
			}
			// With damping 0.9, a delta of 1 becomes 0.9, then 0.81, and so on, until
			// Approximately treats it as zero.
			dampingDelta *= damping;
		}
		
		public virtual void zoom(float delta)
		{
			if (GetComponent<Camera>().orthographic)
			{
				GetComponent<Camera>().orthographicSize = Mathf.Clamp(GetComponent<Camera>().orthographicSize + delta, 4.0f, 10.0f);
			}
			else
			{
				Vector3 p = new Vector3(0.5f, 0.5f, 0.0f);
				Ray r = Camera.main.ViewportPointToRay(p);
				float d = default(float);
				Plane ps = new Plane(Vector3.up, new Vector3(0.0f, 1, 0.0f));
				// Zooming stops when the view centre's ray does not hit the plane at height 1.
				if (!(ps.Raycast(r, out d)))
				{
					return;
				}
				Vector3 pos = r.GetPoint(d);
				float a = Mathf.Clamp(transform.localPosition.y + delta, minAltitude, maxAltitude);
				// At a clamp limit, nothing moves.
				if (Mathf.Approximately(a, transform.localPosition.y))
				{
					return;
				}
				// Uses the clamped change rather than the request, so the Z shift matches the real
				// height change.
				delta = a - transform.localPosition.y;
				Vector3 local = transform.localPosition;
				local.y = a;
				transform.localPosition = local;
				// With skew 1, moving Z by -delta/tan(pitch) keeps the camera on its own line of
				// sight. Example: pitch 45° and delta 2 move Z by -2.
				float newZ = (transform.localPosition.z - ((delta / Mathf.Tan((transform.eulerAngles.x * Mathf.Deg2Rad))) * skew));
				local = transform.localPosition;
				local.z = newZ;
				transform.localPosition = local;
			}
		}
		
		public virtual void Start()
		{
			zoom(0.0f);
		}
        public virtual void Main()
		{
		}
}
