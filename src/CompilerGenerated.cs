using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The callable types that the UnityScript compiler generated for the game's closures and
/// function-typed fields.
/// </summary>
namespace CompilerGenerated
{
    public delegate void KillListener(DamageReceiver receiver, DamageInfo damage);

    public delegate void RotateListener(Vector3 velocity);

    public delegate void EventSourceListener(EventSource source);

    public delegate void Callback();

    public delegate void WaveFinishedListener(int wave);

    public delegate void RetrieveDataCallback(Hashtable data);

    public delegate void StoreDataCallback(bool success);

    /// <summary>
    /// Turns a parameterless window body into the window function that GUI wants.
    /// </summary>
    public static class WindowFunctionAdapter
    {
        public static GUI.WindowFunction Adapt(Callback function)
        {
            return id => function();
        }
    }

    /// <summary>
    /// A widget body: called with the widget it draws.
    /// </summary>
    public sealed class WidgetBody : Boo.Lang.ICallable
    {
        private readonly Action<Widget> body;

        public WidgetBody(Action<Widget> body)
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
    public sealed class Closure : Boo.Lang.ICallable
    {
        private readonly Func<object> body;

        public Closure(Func<object> body)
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
    public sealed class TableHeaderLabel : Boo.Lang.ICallable
    {
        private readonly Action<GUIContent, int> body;

        public TableHeaderLabel(Action<GUIContent, int> body)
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
    public sealed class AnimatedWidgetBody : Boo.Lang.ICallable
    {
        private readonly Action<Widget> body;

        public AnimatedWidgetBody(Action<Widget> body)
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
