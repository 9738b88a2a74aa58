/*
 * Keeps the part of the ground seen by the camera inside the grid's bounding rectangle. Each
 * LateUpdate, ApplyBounds asks getCorrection how far four sampled view edges lie outside the
 * rectangle and moves the camera by a damped share of that offset. Once no axis needs more than
 * 0.5 units, the component disables itself. OnChangePosition, which the zoom control sends, turns
 * it back on. In the editor, OnDrawGizmos applies the correction undamped and draws the sampled
 * view area.
 */
using System;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219

[Serializable]
[RequireComponent(typeof(Camera))]
	public class CameraKeepTerrainInView : MonoBehaviour
	{
		private Bounds maxBounds;
		private float maxAlt;
		/// <summary>
		/// Viewport fractions from 0 to 1: left and right are sampled at height 0.5, top and bottom
		/// at width 0.5.
		/// </summary>
		public float left;
		public float right;
		public float top;
		public float bottom;
		/// <summary>
		/// The x value scales world X corrections and the y value scales world Z corrections.
		/// </summary>
		public Vector2 damping;
		
		public CameraKeepTerrainInView()
		{
			damping = new Vector2(0.05f, 0.05f);
		}
		
		public virtual void LateUpdate()
		{
			ApplyBounds(true);
		}
		
		/// <summary>
		/// Returns the world point where the ray through viewport point (x, y) meets a horizontal
		/// plane at the active terrain's height.
		/// </summary>
		public virtual Vector3 getPoint(float x, float y)
		{
			Plane ps = new Plane(Vector3.up, FlatTerrain.activeTerrain().transform.position);
			float d = default(float);
			Ray r = GetComponent<Camera>().ViewportPointToRay(new Vector3(x, y, 0.0f));
			ps.Raycast(r, out d);
			return r.GetPoint(d);
		}
		
		/// <summary>
		/// Sums, per axis, the distance each edge sample lies beyond the grid rectangle; the
		/// rectangle's y range is compared with world Z. Example: rectangle X from 0 to 100 and
		/// left sample at X = -3 gives h.x = 3.
		/// </summary>
		public virtual Vector3 getCorrection()
		{
			if (Grid.instance == null)
			{
				return new Vector3(0.0f, 0.0f, 0.0f);
			}
			else
			{
				Rect r = Grid.instance.getBoundingRect();
				Vector3 h = new Vector3(0.0f, 0.0f, 0.0f);
				Vector3 f = default(Vector3);
				f = getPoint(left, 0.5f);
				if (!(r.x <= f.x))
				{
					h.x += r.x - f.x;
				}
				f = getPoint(0.5f, top);
				if (!(r.yMax >= f.z))
				{
					h.z += r.yMax - f.z;
				}
				f = getPoint(right, 0.5f);
				if (!(r.xMax >= f.x))
				{
					h.x += r.xMax - f.x;
				}
				f = getPoint(0.5f, bottom);
				if (!(r.y <= f.z))
				{
					h.z += r.y - f.z;
				}
				return h;
			}
		}
		
		/// <summary>
		/// With damping, an axis needing more than 0.5 units is only partly applied, and the
		/// component stays enabled for another frame.
		/// </summary>
		public virtual void ApplyBounds(bool useDamping)
		{
			Vector3 c = getCorrection();
			bool k;
			k = true;
			if (useDamping)
			{
				Vector3 s = default(Vector3);
				s = new Vector3(damping.x, 0.0f, damping.y);
				{
					for (int i = 0; i < 3; i++)
					{
						float a;
						a = Mathf.Abs(c[i]);
						// Small corrections are applied in full and do not count as unfinished.
						if (a <= 0.5f)
						{
							continue;
						}
						k = false;
						float b;
						b = a * s[i];
						if (b == float.PositiveInfinity)
						{
							continue;
						}
						// Example with damping 0.05: c = 10 gives b = 0.5 and moves 5; c = 20
						// gives b = 1 - 0.25 = 0.75 and moves 15.
						if (!(b <= 0.5f))
						{
							b = 1.0f - (0.25f / b);
						}
						c[i] = c[i] * b;
					}
				}
			}
			transform.position = transform.position + c;
			// Recomputes the offset after moving and applies half of it again.
			transform.position = transform.position + (getCorrection() * 0.5f);
			if (k)
			{
				enabled = false;
			}
		}
		
		public virtual void OnChangePosition()
		{
			enabled = true;
		}
		
		public virtual void OnDrawGizmos()
		{
			if (!Grid.instance)
			{
				Grid.instance = (Grid)FindObjectOfType(typeof(Grid));
			}
			if (Grid.instance == null)
			{
				return;
			}
			// Outside play mode the view is snapped without damping, so the gizmo shows the
			// bounded position.
			if (!Application.isPlaying)
			{
				ApplyBounds(false);
			}
			Bounds m = default(Bounds);
			m.center = getPoint(0.0f, 0.5f);
			m.Encapsulate(getPoint(0.5f, 0.85f));
			m.Encapsulate(getPoint(1.0f, 0.5f));
			m.Encapsulate(getPoint(0.5f, 0.25f));
			Vector3 center = m.center;
			center.y = m.center.y + 0.1f;
			m.center = center;
			Gizmos.color = new Color(0, 1, 0, 0.33f);
			Gizmos.DrawCube(m.center, m.size);
		}
		
		public virtual void Main()
		{
		}
	}
