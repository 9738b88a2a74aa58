// Stand-in for the UnityScript.Lang runtime library: the growable Array, its Extensions, and the runtime services of compiled for-in loops.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityScript.Lang
{
    /// UnityScript's Array: a growable list of objects.
    [Serializable]
    public class Array : IList
    {
        readonly List<object> items = new List<object>();

        public Array() { }
        public Array(params object[] items) { this.items.AddRange(items); }
        public Array(IEnumerable collection) { foreach (object o in collection) items.Add(o); }
        public Array(int capacity) { items.Capacity = capacity; }

        public static implicit operator Array(System.Array a) { return a == null ? null : new Array((IEnumerable) a); }

        public int length { get { return items.Count; } set { while (items.Count > value) items.RemoveAt(items.Count - 1); while (items.Count < value) items.Add(null); } }
        public int Count { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } set { items[index] = value; } }
        public int Push(object value) { items.Add(value); return items.Count; }
        public int Add(object value) { items.Add(value); return items.Count - 1; }
        public object Pop() { object o = items[items.Count - 1]; items.RemoveAt(items.Count - 1); return o; }
        public object Shift() { object o = items[0]; items.RemoveAt(0); return o; }
        public int Unshift(object value) { items.Insert(0, value); return items.Count; }
        public void RemoveAt(int index) { items.RemoveAt(index); }
        public void Remove(object value) { items.Remove(value); }
        public void Clear() { items.Clear(); }
        public bool Contains(object value) { return items.Contains(value); }
        public int IndexOf(object value) { return items.IndexOf(value); }
        public void Insert(int index, object value) { items.Insert(index, value); }
        public void Reverse() { items.Reverse(); }
        public string Join(string separator) { return string.Join(separator, items); }
        public Array Concat(Array other) { Array a = new Array(items); a.items.AddRange(other.items); return a; }

        public System.Array ToBuiltin(Type type)
        {
            System.Array a = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
            return a;
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public bool IsFixedSize { get { return false; } }
        public bool IsReadOnly { get { return false; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return this; } }
        public void CopyTo(System.Array array, int index) { ((ICollection) items).CopyTo(array, index); }
        public override string ToString() { return Join(","); }
    }

    /// What compiled for-in loops call: the enumerator of any collection.
    public static class UnityRuntimeServices
    {
        public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

        public static IEnumerator GetEnumerator(object obj)
        {
            switch (obj)
            {
                case null: return EmptyEnumerator;
                case IEnumerator e: return e;
                case IEnumerable e: return e.GetEnumerator();
                default: return new[] { obj }.GetEnumerator();
            }
        }
    }
}

namespace UnityScript
{
    /// The namespace the compiled files import.
    static class Namespace { }
}
