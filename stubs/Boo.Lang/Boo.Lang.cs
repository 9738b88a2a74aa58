// Stand-in for the Boo.Lang runtime library: Hash, ICallable, DuckTyped and the generator bases that UnityScript's compiler builds on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
    /// A Hashtable that also takes collection initialisers.
    [Serializable]
    public class Hash : Hashtable
    {
        public Hash() { }
        public Hash(IDictionary other) : base(other) { }
    }

    public interface ICallable
    {
        object Call(object[] args);
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class DuckTypedAttribute : Attribute { }

    /// The enumerable half of a compiled generator method: each GetEnumerator starts a fresh run.
    [Serializable]
    public abstract class GenericGenerator<T> : IEnumerable<T>
    {
        public abstract IEnumerator<T> GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// The state machine half: MoveNext switches on _state, and Yield records the next state and value.
    [Serializable]
    public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
    {
        protected T _current;
        protected int _state;

        public T Current { get { return _current; } }
        object IEnumerator.Current { get { return _current; } }

        public abstract bool MoveNext();

        public virtual void Reset() { throw new NotSupportedException(); }

        public void Dispose() { }

        protected bool Yield(int state, T value)
        {
            _state = state;
            _current = value;
            return true;
        }

        protected bool YieldDefault(int state)
        {
            _state = state;
            _current = default(T);
            return true;
        }
    }
}
