// Stand-in for EZ GUI's controls (buttons, toggles, progress bars, list containers) and its pointer events: a tap reaches the control's input delegates and its action.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF, MOVE_OFF, NO_SWIPE }

    public int id;
    public bool active;
    public INPUT_EVENT evt;
    public Vector3 devicePos, origPos, inputDelta;
    public Ray ray;
    public RaycastHit hitInfo;
    public Camera camera;
    public IUIObject targetObj, initialObj;

    /// How far the pointer moved since it went down.
    public Vector3 DragDelta { get { return devicePos - origPos; } }
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public interface IUIObject
{
    bool controlIsEnabled { get; set; }
    GameObject gameObject { get; }
    Transform transform { get; }
    string name { get; }
    void OnInput(ref POINTER_INFO ptr);
}

public interface IUIContainer
{
    GameObject gameObject { get; }
    Transform transform { get; }
}

public interface IUIListObject : IUIObject
{
    int Index { get; set; }
    void Hide(bool tf);
}

/// The input part that every control shares: delegates, the method to invoke, and enabling.
class ControlInput
{
    EZInputDelegate inputDelegates;
    public POINTER_INFO current;

    public void Add(EZInputDelegate del) { inputDelegates += del; }
    public void Remove(EZInputDelegate del) { inputDelegates -= del; }

    /// True when the event is the one the control acts on (a tap, unless set otherwise).
    public bool Deliver(IUIObject control, ref POINTER_INFO ptr, POINTER_INFO.INPUT_EVENT when = POINTER_INFO.INPUT_EVENT.TAP)
    {
        if (!control.controlIsEnabled || !control.gameObject.activeInHierarchy) return false;
        current = ptr;
        inputDelegates?.Invoke(ref ptr);
        return ptr.evt == when;
    }

    /// Calls the method on that script alone, as the control's action.
    public static void InvokeMethod(MonoBehaviour script, string method, Component control)
    {
        if (script != null && !string.IsNullOrEmpty(method) && !Engine.Message(script, method, null, true))
            Debug.LogWarning("No method " + method + " on " + script);
    }
}

public class ControlBase : MonoBehaviour, IUIObject
{
    readonly ControlInput input = new ControlInput();
    [SerializeField] bool m_controlIsEnabled = true;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";

    public bool controlIsEnabled { get { return m_controlIsEnabled; } set { m_controlIsEnabled = value; } }
    public void AddInputDelegate(EZInputDelegate del) { input.Add(del); }
    public void RemoveInputDelegate(EZInputDelegate del) { input.Remove(del); }
    public POINTER_INFO CurrentEvent { get { return input.current; } }

    public virtual void OnInput(ref POINTER_INFO ptr)
    {
        if (input.Deliver(this, ref ptr)) ControlInput.InvokeMethod(scriptWithMethodToInvoke, methodToInvoke, this);
    }
}

public class UIButton3D : ControlBase { }

public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
    readonly ControlInput input = new ControlInput();
    [SerializeField] bool m_controlIsEnabled = true;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
    public SpriteText spriteText;
    public SpriteRoot[] layers = new SpriteRoot[0];

    public bool controlIsEnabled { get { return m_controlIsEnabled; } set { m_controlIsEnabled = value; } }
    public void AddInputDelegate(EZInputDelegate del) { input.Add(del); }
    public void RemoveInputDelegate(EZInputDelegate del) { input.Remove(del); }
    public POINTER_INFO CurrentEvent { get { return input.current; } }

    /// The list or panel item that holds this control.
    public IUIContainer Container
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
                if (t.GetComponent(typeof(IUIContainer)) is IUIContainer c) return c;
            return null;
        }
    }

    /// The label of the control: its spriteText, else the first label below it.
    public string Text
    {
        get { SpriteText t = Label; return t == null ? "" : t.Text; }
        set { SpriteText t = Label; if (t != null) t.Text = value; }
    }

    SpriteText Label { get { return spriteText != null ? spriteText : (spriteText = GetComponentInChildren<SpriteText>()); } }

    public virtual void OnInput(ref POINTER_INFO ptr)
    {
        if (input.Deliver(this, ref ptr, whenToInvoke)) OnControlTapped();
    }

    /// What the control does when it is tapped.
    protected virtual void OnControlTapped() { ControlInput.InvokeMethod(scriptWithMethodToInvoke, methodToInvoke, this); }
}

public class UIButton : AutoSpriteControlBase { }

public class UIBtnChangePanel : UIButton
{
    public enum CHANGE_TYPE { BringIn, Dismiss }

    public string panel = "";
    public CHANGE_TYPE changeType = CHANGE_TYPE.BringIn;
    public UIPanelManager.MENU_DIRECTION changeDirection = UIPanelManager.MENU_DIRECTION.Forwards;

    protected override void OnControlTapped()
    {
        base.OnControlTapped();
        UIPanelManager manager = UIPanelManager.instance;
        if (manager == null) return;
        if (changeType == CHANGE_TYPE.Dismiss) manager.Find(panel).Dismiss();
        else if (changeDirection == UIPanelManager.MENU_DIRECTION.Backwards) manager.MoveBack();
        else if (!string.IsNullOrEmpty(panel)) manager.BringIn(panel, changeDirection);
    }
}

/// A button that loads its scene; with a loading scene set (the game's addition), it goes there first and leaves the scene and level index for the game's LoadingScene to load.
public class UIBtnLoadScene : UIButton
{
    public string scene = "";
    public string loadingScene = "";
    public float delay;
    /// The game's additions: the level this button stands for, and its number.
    public string scene_info = "";
    public int level_index;

    protected override void OnControlTapped()
    {
        base.OnControlTapped();
        if (string.IsNullOrEmpty(scene)) return;
        if (string.IsNullOrEmpty(loadingScene)) Application.LoadLevel(scene);
        else
        {
            Type loading = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("LoadingScene")).FirstOrDefault(t => t != null);
            loading?.GetField("levelToLoad", BindingFlags.Public | BindingFlags.Static)?.SetValue(null, scene);
            loading?.GetField("levelIndex", BindingFlags.Public | BindingFlags.Static)?.SetValue(null, level_index);
            Application.LoadLevel(loadingScene);
        }
    }
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
    public string[] states = { "On", "Off" };

    public string StateName { get { return stateIndex >= 0 && stateIndex < states.Length ? states[stateIndex] : ""; } }

    /// A state the player can see change: it prints one line.
    public override void SetState(int index)
    {
        bool changed = index != stateIndex;
        base.SetState(index);
        if (changed) EZGUIOutput.Show("[state] " + EZGUIOutput.PathOf(gameObject) + ": " + StateName);
    }

    public void SetToggleState(string stateName)
    {
        int index = Array.IndexOf(states, stateName);
        if (index < 0) { states = states.Concat(new[] { stateName }).ToArray(); index = states.Length - 1; }
        SetState(index);
    }

    /// The control's action (a tap, unless set otherwise) moves it on to the next state.
    protected override void OnControlTapped()
    {
        SetState((stateIndex + 1) % Math.Max(1, states.Length));
        base.OnControlTapped();
    }
}

public class UIRadioBtn : AutoSpriteControlBase { }

public class UIProgressBar : AutoSpriteControlBase
{
    [SerializeField] float m_Value;
    public float Value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
}

public class UIListItemContainer : ControlBase, IUIListObject, IUIContainer
{
    /// How far a drag may move before a list item stops taking it as a tap.
    public static float XDragBarrier = 10f, YDragBarrier = 10f;
    public int Index { get; set; }
    public void Hide(bool tf) { gameObject.SetActiveRecursively(!tf); }
}

public class UIListItem : UIButton, IUIListObject
{
    public int Index { get; set; }
}

public class EZAnimation
{
    public enum EASING_TYPE { Default = -1, Linear, QuadraticIn, QuadraticOut, QuadraticInOut, ExponentialIn, ExponentialOut, Spring = 20 }
}

public class EZScreenPlacement : MonoBehaviour
{
    public Camera renderCamera;
    public Vector3 screenPos;
    public void PositionOnScreen() { }
}
