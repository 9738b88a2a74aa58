// Stand-in for Unity's GameObject: components, tags, layers, activation, lookup by name and tag, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        Transform m_Transform;
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws an exception when a tag that
        /// is not defined in the project's tag list is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.AttachTo(this);
            components.Add(m_Transform);
            if (register) Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public bool activeSelfState { get { return activeSelf; } }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.OnVisibility(this, value);
            UpdateLife();
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in m_Transform.Subtree()) t.gameObject.activeSelf = state;
            Engine.OnVisibility(this, state);
            UpdateLife();
        }

        internal void UpdateLife()
        {
            if (Engine.deferWake > 0 || isAsset) return;
            foreach (Transform t in m_Transform.Subtree().ToList())
            {
                GameObject go = t.gameObject;
                if (go.destroyed) continue;
                foreach (Component c in go.components.ToList())
                    if (c is Behaviour b && !b.destroyed) b.UpdateLife();
                if (!go.activeInHierarchy) Engine.StopCoroutinesOf(go);
            }
        }

        internal void WakeUp() { UpdateLife(); }

        internal Component AddComponentRaw(Type type)
        {
            Component c = (Component) Activator.CreateInstance(type);
            c.AttachTo(this);
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            Component c = AddComponentRaw(type);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            if (c is Behaviour b) b.UpdateLife();
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }

        public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T) (object) GetComponent(typeof(T)); }

        public Component GetComponent(string type)
        {
            Type t = Engine.FindType(type);
            return t == null ? null : GetComponent(t);
        }

        public Component[] GetComponents(Type type)
        {
            return Typed(type, components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList());
        }

        /// An array whose element type is the one asked for, as the engine hands back.
        static Component[] Typed(Type type, List<Component> list)
        {
            Component[] typed = (Component[]) Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), list.Count);
            list.CopyTo(typed);
            return typed;
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        public Component GetComponentInChildren(Type type)
        {
            foreach (Transform t in m_Transform.Subtree())
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(type) is Component c) return c;
            return null;
        }

        public T GetComponentInChildren<T>() { return (T) (object) GetComponentInChildren(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            foreach (Transform t in m_Transform.Subtree())
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents(type));
            return Typed(type, list);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        /// <summary>
        /// This stub only compares the strings, so a tag that is not defined simply gives false;
        /// Unity also logs an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Deliver("SendMessage", new[] { this }, methodName, value, options);
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            Deliver("BroadcastMessage", m_Transform.Subtree().ToList().Where(t => t.gameObject.activeInHierarchy).Select(t => t.gameObject), methodName, parameter, options);
        }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            Deliver("SendMessageUpwards", Ancestors(), methodName, value, options);
        }

        IEnumerable<GameObject> Ancestors()
        {
            for (Transform t = m_Transform; t != null; t = t.parent) yield return t.gameObject;
        }

        /// Calls the method on every live script of the objects, in turn; with RequireReceiver, no receiver is an error.
        static void Deliver(string kind, IEnumerable<GameObject> objects, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in objects)
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                        received |= Engine.Message(mb, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError(kind + " " + methodName + " has no receiver!");
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public Light light { get { return GetComponent<Light>(); } }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                // A path that starts with '/' starts at a root; any other starts at any object.
                bool rooted = name.StartsWith("/");
                string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.AllObjects())
                    if ((!rooted || root.transform.parent == null) && root.name == parts[0] && root.activeInHierarchy)
                    {
                        if (parts.Length == 1) return root;
                        Transform found = root.transform.Find(parts[1]);
                        if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                    }
                return null;
            }
            return Engine.AllObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws an
        /// exception for it; FindGameObjectsWithTag likewise gives an empty array here where Unity
        /// throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.AllObjects().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.AllObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }
}
