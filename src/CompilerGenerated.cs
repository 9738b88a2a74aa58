using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The callable types that the UnityScript compiler generated for the game's closures and
/// function-typed fields.
/// </summary>
namespace CompilerGenerated
{
    public delegate void kc(DamageReceiver receiver, DamageInfo damage);

    public delegate void kd(Vector3 velocity);

    public delegate void ke(EventSource source);

    public delegate void kf();

    public delegate void WaveFinishedListener(int wave);

    public delegate void kj(Hashtable data);

    public delegate void ki(bool success);

    /// <summary>
    /// Turns a parameterless window body into the window function that GUI wants.
    /// </summary>
    public static class kz
    {
        public static GUI.WindowFunction Adapt(kf function)
        {
            return id => function();
        }
    }

    /// <summary>
    /// A widget body: called with the widget it draws.
    /// </summary>
    public sealed class kw : Boo.Lang.ICallable
    {
        private readonly Action<Widget> body;

        public kw(Action<Widget> body)
        {
            this.body = body;
        }

        public object Call(object[] args)
        {
            body((Widget)args[0]);
            return null;
        }
    }

    /// <summary>
    /// A closure with no arguments whose result is handed back.
    /// </summary>
    public sealed class ky : Boo.Lang.ICallable
    {
        private readonly Func<object> body;

        public ky(Func<object> body)
        {
            this.body = body;
        }

        public object Call(object[] args)
        {
            return body();
        }
    }

    /// <summary>
    /// A table header label: called with the label's content and its column width.
    /// </summary>
    public sealed class le : Boo.Lang.ICallable
    {
        private readonly Action<GUIContent, int> body;

        public le(Action<GUIContent, int> body)
        {
            this.body = body;
        }

        public object Call(object[] args)
        {
            body((GUIContent)args[0], Convert.ToInt32(args[1]));
            return null;
        }
    }

    /// <summary>
    /// An animated widget body: called with the widget it draws.
    /// </summary>
    public sealed class lf : Boo.Lang.ICallable
    {
        private readonly Action<Widget> body;

        public lf(Action<Widget> body)
        {
            this.body = body;
        }

        public object Call(object[] args)
        {
            body((Widget)args[0]);
            return null;
        }
    }
}
