// Stand-in for Unity's physics queries and colliders: rays, sphere casts and overlaps against sphere and box colliders, trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "Attackers", "Airborne", "Defenders", "Terrain", "GUI", "Projectiles", "Collectables", "Obstacles", "Path", "Grid" };
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider?.transform; } }
        public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider?.gameObject; } }
        public Transform transform { get { return collider?.transform; } }
        public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
        public Vector3 relativeVelocity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>
        /// Only a Rigidbody on the collider's own object counts here. Unity's attachedRigidbody
        /// also finds one on a parent.
        /// </summary>
        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

        internal virtual Vector3 WorldCenter { get { return transform.position; } }
        internal virtual float WorldRadius { get { return 0f; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal bool Usable { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        /// Distance along the ray to this shape grown by radius, if it is hit.
        internal virtual bool Cast(Ray ray, float radius, out float distance)
        {
            Bounds b = bounds;
            // Growing the axis-aligned bounds by the radius gives square corners and ignores the
            // shape's rotation. So casts against boxes and capsules can report hits near corners
            // that Unity's exact shapes would miss.
            b.extents += Vector3.one * radius;
            return b.IntersectRay(ray, out distance);
        }

        internal virtual bool Overlaps(Vector3 center, float radius)
        {
            return bounds.SqrDistance(center) <= radius * radius;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            if (!Cast(ray, 0f, out float d) || d > distance) return false;
            hitInfo = Physics.Hit(this, ray, d);
            return true;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            return Vector3.Max(b.min, Vector3.Min(b.max, position));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); } }

        internal override bool Cast(Ray ray, float extra, out float distance)
        {
            float r = WorldRadius + extra;
            Vector3 oc = ray.origin - WorldCenter;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
            distance = 0f;
            // A ray or sphere that starts inside this sphere is reported as a hit at distance 0.
            // Unity's Raycast and SphereCast do not detect colliders they start inside.
            if (c <= 0f) return true;
            float disc = b * b - c;
            if (disc < 0f || b > 0f) return false;
            distance = -b - Mathf.Sqrt(disc);
            return true;
        }

        internal override bool Overlaps(Vector3 c, float r)
        {
            float sum = WorldRadius + r;
            return (WorldCenter - c).sqrMagnitude <= sum * sum;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 e = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.one * radius * 2f;
                s[direction] = Mathf.Max(height, radius * 2f);
                // Rotation is ignored here, while Unity's bounds enclose the rotated capsule.
                return new Bounds(transform.TransformPoint(center), Vector3.Scale(s, transform.lossyScale));
            }
        }
    }

    /// <summary>
    /// Mesh and terrain colliders act as boxes of the inherited size and center here, not the mesh
    /// or terrain shape Unity uses.
    /// </summary>
    public class MeshCollider : BoxCollider { }

    public class TerrainCollider : BoxCollider { }

    /// A terrain: none of the game's scenes has one here, so activeTerrain stays null.
    public class Terrain : Behaviour
    {
        public static Terrain activeTerrain;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true, detectCollisions = true;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
        public void Sleep() { velocity = Vector3.zero; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); }

        static IEnumerable<Collider> All(int mask)
        {
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy && ((1 << go.layer) & mask) != 0)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.Usable) yield return col;
        }

        internal static RaycastHit Hit(Collider c, Ray ray, float d)
        {
            Vector3 p = ray.GetPoint(d);
            // The normal points away from the collider's center, boxes included. Unity gives the
            // normal of the face that was hit.
            Vector3 n = (p - c.WorldCenter).normalized;
            return new RaycastHit { collider = c, distance = d, point = p, normal = n.sqrMagnitude > 0f ? n : -ray.direction };
        }

        static IEnumerable<RaycastHit> Casts(Ray ray, float radius, float distance, int mask)
        {
            foreach (Collider c in All(mask))
                if (c.Cast(ray, radius, out float d) && d <= distance) yield return Hit(c, ray, d);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return SphereCast(ray, 0f, out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out RaycastHit h, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return Casts(ray, 0f, distance, layerMask).ToArray(); }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit h in Casts(ray, radius, distance, layerMask))
                if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
            return found;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return SphereCast(new Ray(origin, direction), radius, out hitInfo, distance, layerMask);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius) { return SphereCastAll(ray, radius, Mathf.Infinity, DefaultRaycastLayers); }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance) { return SphereCastAll(ray, radius, distance, DefaultRaycastLayers); }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask) { return Casts(ray, radius, distance, layerMask).ToArray(); }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask)
        {
            return SphereCastAll(new Ray(origin, direction), radius, distance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return All(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius) { return CheckSphere(position, radius, DefaultRaycastLayers); }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius, layerMask).Length > 0; }

        /// Sends OnTriggerEnter / OnCollisionEnter once when two colliders, one of them with a Rigidbody, start to overlap.
        internal static void SendContacts()
        {
            // Only enter messages go out. Unity also sends OnTriggerStay, OnTriggerExit,
            // OnCollisionStay and OnCollisionExit.
            List<Collider> all = All(-1).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // isKinematic and detectCollisions are not checked here. Unity sends collision
                    // messages only when a non-kinematic body is involved, and a body with
                    // detectCollisions off takes part in no contacts.
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (!Touch(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    else
                    {
                        // relativeVelocity stays zero here, unlike in the Collision that Unity
                        // fills in.
                        Send(a, "OnCollisionEnter", new Collision { collider = b });
                        Send(b, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            touching = now;
        }

        static bool Touch(Collider a, Collider b)
        {
            if (b is SphereCollider) return a.Overlaps(b.WorldCenter, b.WorldRadius);
            if (a is SphereCollider) return b.Overlaps(a.WorldCenter, a.WorldRadius);
            return a.bounds.Intersects(b.bounds);
        }

        static void Send(Collider to, string message, object value)
        {
            if (to.Usable) to.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
