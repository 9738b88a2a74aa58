/*
 * Gives game objects a sphere (a local center plus a radius) and uses it to run range and cast
 * queries that combine ordinary physics results with objects tagged "Attacker". Attacker
 * candidates come from FilterAttackersLayer, are tested against each object's Geometry sphere, and
 * are yielded before the physics hits. Most queries are lazy iterators, so nothing runs until the
 * caller enumerates them. The tube and cylinder tests measure distances correctly only when the
 * direction has unit length.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Geometry : MonoBehaviour {
	public Vector3 localCenter;
	public float radius = 0.7f;
	/// <summary>
	/// Unity calls this when the component is added or reset; it moves the local center to the
	/// collider's bounds center, if a collider exists.
	/// </summary>
	public virtual void Reset () {
		if (collider) {
			localCenter = transform.InverseTransformPoint(collider.bounds.center);
		}
	}
	public virtual Vector3 center {
		get {
			return transform.TransformPoint(localCenter);
		}
	}
	public virtual Bounds bounds {
		get {
			// A cube that encloses the sphere; with radius 0.7 its sides are 1.4.
			return new Bounds(center, Vector3.one*(radius*2));
		}
	}
	public virtual void OnDrawGizmosSelected() {
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(center, radius);
	}
	/// <summary>
	/// Returns (checkRadius + radius) squared, so touching spheres count as overlapping; with
	/// checkRadius 2 and radius 0.7 this is 4 + 2.8 + 0.49 = 7.29, which is 2.7 squared.
	/// </summary>
	public virtual float ExtendRadiusSqr(float checkRadius, float checkRadiusSqr) {
		return checkRadiusSqr + 2*checkRadius*radius + radius*radius;
	}
	/// <summary>
	/// Falls back from Geometry, to an enabled collider's bounds center, to the transform position.
	/// </summary>
	public static Vector3 GetCenter(GameObject go) {
		var g = go.GetComponent<Geometry>();
		if (g) return g.center;
		var c = go.collider;
		return c && c.enabled ? c.bounds.center : go.transform.position;
	}
	public static IEnumerable<GameObject> GenericFilter(System.Predicate<GameObject> predicate, IEnumerable<GameObject> objects) {
		foreach (GameObject go in objects) {
			if (predicate(go)) yield return go;
		}
	}
	public static IEnumerable<GameObject> FilterInRange(Vector3 center, float radius, IEnumerable<GameObject> objects) {
		float sqrRadius = radius*radius;
		foreach (GameObject go in objects) {
			// Every object passed in must carry a Geometry component.
			var g = go.GetComponent<Geometry>();
			if (CheckInSphere(center, g.ExtendRadiusSqr(radius, sqrRadius), g.center)) yield return go;
		}
	}
	public static bool CheckInCylinder(Vector3 origin, Vector3 direction, float radius, float sqrR, float height, GameObject go) {
		var g = go.GetComponent<Geometry>();
		Vector3 point = g.center;
		// The projection onto the direction; the object counts only if it lies from 0 to height
		// along the axis.
		var d = Vector3.Dot(direction, point - origin);
		return d >= 0 && d <= height && CheckInTube(origin, direction, g.ExtendRadiusSqr(radius, sqrR), point);
	}
	public static bool CheckInTube(Vector3 origin, Vector3 direction, float sqrR, Vector3 point) {
		// The squared length of this cross product equals the squared distance from the point to
		// the line, times the squared length of direction.
		var distance = Vector3.Cross(point - origin, point - (origin + direction)).sqrMagnitude;
		return distance <= sqrR;
	}
	public static bool CheckInSphere(Vector3 center, float sqrRadius, Vector3 point) {
		return (center-point).sqrMagnitude <= sqrRadius;
	}
	public static IEnumerable<GameObject> FilterLayer(LayerMask mask, IEnumerable<GameObject> objects) {
		foreach (var go in objects) {
			// Tests the object's layer bit; on layer 8 the bit is 256.
			if ((mask.value & 1 << go.layer) != 0) yield return go;
		}
	}
	public static IEnumerable<GameObject> FilterAttackersLayer(LayerMask mask) {
		int layers = 1 << LayerMask.NameToLayer("Attackers") | 1 << LayerMask.NameToLayer("Airborne");
		// Tagged attackers are searched only when the mask contains the Attackers or Airborne
		// layer.
		if ((mask.value & layers) != 0) {
			foreach (var go in FilterLayer(mask, GameObject.FindGameObjectsWithTag("Attacker")))
				yield return go;
		}
	}
	public static IEnumerable<GameObject> OverlapSphere(Vector3 center, float radius, LayerMask mask) {
		foreach (var go in FilterInRange(center, radius, FilterAttackersLayer(mask))) yield return go;
		foreach (var c in Physics.OverlapSphere(center, radius, mask)) yield return c.gameObject;
	}
	public static IEnumerable<GameObject> SphereCastAll(Vector3 origin, Vector3 direction, float radius, float distance, LayerMask mask) {
		float rs = radius*radius;
		var predicate = new System.Predicate<GameObject>(go => CheckInCylinder(origin, direction, radius, rs, distance, go));
		foreach (var go in GenericFilter(predicate, FilterAttackersLayer(mask)))
			yield return go;
		foreach (var c in Physics.SphereCastAll(origin, radius, direction, distance, mask))
			yield return c.transform.gameObject;
	}
	public static IEnumerable<GameObject> SphereCastAll(Ray ray, float radius, float distance, LayerMask mask) {
		return SphereCastAll(ray.origin, ray.direction, radius, distance, mask);
	}
	public static GameObject SphereCast(Vector3 origin, Vector3 direction, float radius, float distance, LayerMask mask) {
		var rs = radius*radius;
		var hit = new RaycastHit();
		GameObject go = null;
		// A physics hit sets the limit first, so an attacker replaces it only if it is nearer.
		if (Physics.SphereCast(origin, radius, direction, out hit, distance, mask)) {
			distance = hit.distance;
			go = hit.transform.gameObject;
		}
		// The predicate shrinks distance on every match, so each object that passes is strictly
		// nearer than the one before. The last object passed is therefore the nearest. Objects
		// behind the cast origin are not hit.
		var predicate = new System.Predicate<GameObject>(go2 => {
			var g = go2.GetComponent<Geometry>();
			Vector3 point = g.center;
			bool more;
			if (CheckInTube(origin, direction, g.ExtendRadiusSqr(radius, rs), point)) {
				var t = Vector3.Dot(direction, point - origin);
				if (t >= 0 && t < distance) {
					distance = t;
					more = true;
				} else more = false;
			} else more = false;
			return more;
		});
		foreach (var go2 in GenericFilter(predicate, FilterAttackersLayer(mask)))
			go = go2;
		return go;
	}
	public static GameObject SphereCast(Ray ray, float radius, float distance, LayerMask mask) {
		return SphereCast(ray.origin, ray.direction, radius, distance, mask);
	}
}
