// Stand-in for Unity's UnityEngine.Object: names, the destroyed state, Instantiate, Destroy, DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name;
        internal bool destroyed;
        internal bool destroyPending;
        internal bool keepOnLoad;
        internal bool isAsset;

        public virtual string name
        {
            get { return m_Name ?? ""; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Runtime hash codes can repeat between two live objects, so ids here can collide. Unity's
        /// GetInstanceID is unique among loaded objects.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }

        public override int GetHashCode() { return GetInstanceID(); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static Object Instantiate(Object original) { return Instantiate(original, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Instantiate(original, (Transform t) => { t.position = position; t.rotation = rotation; });
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T) Instantiate((Object) original); }

        static Object Instantiate(Object original, Action<Transform> place)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = (Object) Activator.CreateInstance(original.GetType());
                Cloning.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) Engine.Call(copy, "OnEnable");
                return copy;
            }
            GameObject source = go ?? comp.gameObject;
            GameObject clone = Cloning.CloneGameObject(source, place);
            // Telling Engine about an active clone that has a UIPanelBase is this stub's own step.
            // Unity's Instantiate knows nothing of the game's types.
            if (clone.activeInHierarchy && clone.GetComponent<UIPanelBase>() != null) Engine.OnVisibility(clone, true);
            if (go != null) return clone;
            int index = source.components.IndexOf(comp);
            return clone.components[index];
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t <= 0f) Engine.ScheduleDestroy(obj);
            else Engine.AddTimer(Time.time + t, () => Engine.ScheduleDestroy(obj));
        }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
            else target.keepOnLoad = true;
        }

        /// The array has the element type asked for, so the caller may cast it to that.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            Object[] typed = (Object[]) Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            found.CopyTo(typed);
            return typed;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T FindObjectOfType<T>() where T : Object { return (T) FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    }

    /// Copies serialized state the way the engine does when an object is cloned.
    static class Cloning
    {
        internal static GameObject CloneGameObject(GameObject source, Action<Transform> place)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Shell(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            Transform st = source.transform, ct = clone.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            place?.Invoke(ct);
            clone.WakeUp();
            return clone;
        }

        static GameObject Shell(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, false);
            Engine.Register(clone);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.activeSelf = source.activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            if (parent != null) clone.transform.SetParentRaw(parent);
            Transform st = source.transform;
            clone.transform.localPosition = st.localPosition;
            clone.transform.localRotation = st.localRotation;
            clone.transform.localScale = st.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = clone.AddComponentRaw(c.GetType());
                map[c] = copy;
            }
            foreach (Transform child in st.children.ToList())
                Shell(child.gameObject, clone.transform, map);
            return clone;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly)
                            list.Add(f);
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                    if (t.Assembly == typeof(Object).Assembly)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                            if (!f.IsInitOnly) list.Add(f);
                return fieldCache[type] = list.ToArray();
            }
        }

        /// What deserializing a scene leaves in fields that were never set: empty strings, arrays
        /// and lists, and new instances of serializable classes.
        internal static void ApplySerializedDefaults(GameObject go)
        {
            foreach (Component c in go.components)
                if (!(c is Transform)) Defaults(c, c.GetType().Assembly == typeof(Object).Assembly ? new FieldInfo[0] : SerializedFields(c.GetType()), 0);
        }

        static void Defaults(object target, IEnumerable<FieldInfo> fields, int depth)
        {
            foreach (FieldInfo f in fields)
            {
                if (f.GetValue(target) != null || !Serialized(f.FieldType)) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (depth < 3 && !typeof(Object).IsAssignableFrom(t) && t.IsClass && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(t);
                    Defaults(value, t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(x => !x.IsNotSerialized && !x.IsInitOnly), depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                if (Serialized(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            if (from is Behaviour b) ((Behaviour) to).enabledRaw = b.enabledRaw;
            if (from is ICloneState cs) cs.CopyStateTo(to, map);
        }

        static bool Serialized(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 && !type.GetElementType().IsArray && Serialized(type.GetElementType());
            // Nested collections such as List<List<int>> or List<int>[] count as serialized here
            // and get copied, while Unity's serializer skips them.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(type.GetGenericArguments()[0]);
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type == typeof(object) || type.IsAbstract) return false;
            return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(ICollection).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
        }

        internal static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : value;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (depth > 8) return value;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList) Activator.CreateInstance(type);
                foreach (object item in (IList) value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (type.Assembly != typeof(Object).Assembly && Serialized(type))
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (!f.IsNotSerialized && !f.IsInitOnly && Serialized(f.FieldType)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }

    /// Engine-side state a stand-in component hands on to its clone.
    interface ICloneState
    {
        void CopyStateTo(object clone, Dictionary<Object, Object> map);
    }
}
