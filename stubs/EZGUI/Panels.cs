// Stand-in for EZ GUI's panels, panel manager, scroll list and UIManager: panels come and go at once (transitions end immediately), and pointer events reach the control under them and the pointer listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EZTransition
{
    public delegate void OnTransitionEndDelegate(EZTransition transition);
    public string name = "";
}

public class UIPanelBase : MonoBehaviour, IUIContainer
{
    public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

    TransitionCompleteDelegate tempTransitionDelegates;
    public bool destroyOnDismiss;
    public bool deactivateAllOnDismiss = true;
    public UIPanelBase[] PreviousPanelsForBreadcrumbs = new UIPanelBase[0];

    public void AddTempTransitionDelegate(TransitionCompleteDelegate del) { tempTransitionDelegates += del; }

    public virtual void BringIn() { StartTransition(UIPanelManager.SHOW_MODE.BRINGIN); }

    public virtual void Dismiss() { StartTransition(UIPanelManager.SHOW_MODE.DismissForward); }

    /// Shows or hides the panel, tells its scripts OnPanelAction(mode), and runs the one-shot transition delegates.
    public virtual void StartTransition(UIPanelManager.SHOW_MODE mode)
    {
        bool show = mode == UIPanelManager.SHOW_MODE.BringInForward || mode == UIPanelManager.SHOW_MODE.BringInBack || mode == UIPanelManager.SHOW_MODE.BRINGIN;
        EZGUIOutput.Show("[panel] " + EZGUIOutput.PathOf(gameObject) + (show ? " brought in" : " dismissed"));
        if (show) EZGUIOutput.Unsaid(gameObject, true);
        gameObject.SendMessage("OnPanelAction", mode, SendMessageOptions.DontRequireReceiver);
        TransitionCompleteDelegate done = tempTransitionDelegates;
        tempTransitionDelegates = null;
        done?.Invoke(this, new EZTransition { name = mode.ToString() });
        if (!show)
        {
            if (destroyOnDismiss) Destroy(gameObject);
            else if (deactivateAllOnDismiss) EZGUIOutput.Unsaid(gameObject, false);
        }
    }

    /// Puts the panels that lead to this one on the manager's breadcrumb trail.
    public void AddPreviousPanelsBreadCrumbs(UIPanelManager manager)
    {
        foreach (UIPanelBase p in PreviousPanelsForBreadcrumbs) manager.PushBreadcrumb(p);
    }
}

public class UIPanel : UIPanelBase { }

public class UIInteractivePanel : UIPanel { }

public class UIPanelManager : MonoBehaviour
{
    public enum SHOW_MODE { BringInForward, BringInBack, DismissForward, DismissBack, BRINGIN }
    public enum MENU_DIRECTION { Forwards, Backwards, Auto, None }

    public static UIPanelManager instance;
    public UIPanelBase initialPanel;
    readonly List<UIPanelBase> breadcrumbs = new List<UIPanelBase>();
    UIPanelBase m_Current;

    public UIPanelBase CurrentPanel { get { return m_Current; } }

    void Awake() { instance = this; }

    void OnDestroy() { if (instance == this) instance = null; }

    /// Only the panel that is current, else the initial one, stays; the others are hidden once
    /// every script of the scene has started.
    System.Collections.IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        UIPanelBase shown = m_Current ?? initialPanel;
        foreach (UIPanelBase p in GetComponentsInChildren<UIPanelBase>(true))
            if (p != shown) EZGUIOutput.Unsaid(p.gameObject, false);
        if (m_Current == null && initialPanel != null) BringIn(initialPanel, MENU_DIRECTION.Forwards);
    }

    internal UIPanelBase Find(string panelName)
    {
        return GetComponentsInChildren<UIPanelBase>(true).FirstOrDefault(p => p.name == panelName)
            ?? UnityEngine.Object.FindObjectsOfType<UIPanelBase>().FirstOrDefault(p => p.name == panelName);
    }

    internal void PushBreadcrumb(UIPanelBase p) { breadcrumbs.Add(p); }

    public void TrimBreadcrumbsTo(int count)
    {
        if (breadcrumbs.Count > count) breadcrumbs.RemoveRange(count, breadcrumbs.Count - count);
    }

    public bool BringIn(string panelName) { return BringIn(panelName, MENU_DIRECTION.Forwards); }

    public bool BringIn(string panelName, MENU_DIRECTION dir)
    {
        UIPanelBase p = Find(panelName);
        if (p == null) { Debug.LogWarning("No panel named " + panelName); return false; }
        BringIn(p, dir);
        return true;
    }

    public void BringIn(UIPanelBase panel) { BringIn(panel, MENU_DIRECTION.Forwards); }

    /// Dismisses the current panel and brings this one in; going forwards leaves the current one on the breadcrumb trail.
    public void BringIn(UIPanelBase panel, MENU_DIRECTION dir)
    {
        bool back = dir == MENU_DIRECTION.Backwards;
        if (m_Current != null && m_Current != panel)
        {
            if (!back) breadcrumbs.Add(m_Current);
            if (m_Current) m_Current.StartTransition(back ? SHOW_MODE.DismissBack : SHOW_MODE.DismissForward);
        }
        m_Current = panel;
        panel.StartTransition(back ? SHOW_MODE.BringInBack : SHOW_MODE.BringInForward);
    }

    public void BringInImmediate(UIPanelBase panel) { BringIn(panel, MENU_DIRECTION.Forwards); }

    public void BringInImmediate(string panelName) { BringIn(panelName, MENU_DIRECTION.Forwards); }

    public void Dismiss() { Dismiss(MENU_DIRECTION.Forwards); }

    public void Dismiss(MENU_DIRECTION dir)
    {
        if (m_Current != null) m_Current.StartTransition(dir == MENU_DIRECTION.Backwards ? SHOW_MODE.DismissBack : SHOW_MODE.DismissForward);
        m_Current = null;
    }

    /// Goes back to the previous panel on the breadcrumb trail.
    public bool MoveBack()
    {
        if (breadcrumbs.Count == 0) return false;
        UIPanelBase previous = breadcrumbs[breadcrumbs.Count - 1];
        breadcrumbs.RemoveAt(breadcrumbs.Count - 1);
        BringIn(previous, MENU_DIRECTION.Backwards);
        return true;
    }
}

/// A paged list of items: scrolling snaps to an item at once and tells the snap listeners.
public class UIScrollList : MonoBehaviour
{
    public delegate void ItemSnappedDelegate(IUIListObject item);
    public delegate void ScrollChangedDelegate(UIScrollList list, float pos);

    public GameObject[] sceneItems = new GameObject[0];
    public Vector2 viewableArea = new Vector2(10f, 10f);
    readonly List<IUIListObject> items = new List<IUIListObject>();
    ItemSnappedDelegate snapped;
    ScrollChangedDelegate scrolled;
    float m_Position;
    bool itemsAdded;

    public int Count { get { Start(); return items.Count; } }
    public float ScrollPosition { get { return m_Position; } }
    public IUIListObject SnappedItem { get; private set; }
    /// Whether the list is being dragged at the moment.
    public bool ListMoved { get; private set; }

    /// Takes the scene's items into the list, once; the list's readers call it too, so the items are there whatever runs first.
    public void Start()
    {
        if (itemsAdded) return;
        itemsAdded = true;
        foreach (GameObject go in sceneItems) if (go != null) AddItem(go);
    }

    public IUIListObject GetItem(int index) { Start(); return index >= 0 && index < items.Count ? items[index] : null; }

    public IUIListObject AddItem(GameObject itemGO)
    {
        IUIListObject item = itemGO.GetComponent(typeof(IUIListObject)) as IUIListObject ?? itemGO.AddComponent<UIListItemContainer>();
        item.Index = items.Count;
        items.Add(item);
        itemGO.transform.parent = transform.Find("Mover") ?? transform;
        return item;
    }

    public void RemoveItem(int index, bool destroy)
    {
        if (index < 0 || index >= items.Count) return;
        IUIListObject item = items[index];
        items.RemoveAt(index);
        if (destroy) Destroy(item.gameObject);
        RepositionItems();
    }

    public void RepositionItems()
    {
        for (int i = 0; i < items.Count; i++) items[i].Index = i;
    }

    public void AddItemSnappedDelegate(ItemSnappedDelegate del) { snapped += del; }
    public void AddScrollChangedDelegate(ScrollChangedDelegate del) { scrolled += del; }

    public void ScrollToItem(int index, float scrollTime) { ScrollToItem(index, scrollTime, EZAnimation.EASING_TYPE.Default); }

    public void ScrollToItem(int index, float scrollTime, EZAnimation.EASING_TYPE easing)
    {
        IUIListObject item = GetItem(index);
        if (item == null) return;
        m_Position = items.Count > 1 ? (float) index / (items.Count - 1) : 0f;
        SnappedItem = item;
        scrolled?.Invoke(this, m_Position);
        snapped?.Invoke(item);
    }
}

public class UIManager : MonoBehaviour
{
    public delegate void PointerInfoDelegate(POINTER_INFO ptr);

    static UIManager s_Instance;
    PointerInfoDelegate listeners;
    int locks;
    readonly HashSet<int> hitUI = new HashSet<int>();
    POINTER_INFO last;

    public static UIManager instance
    {
        get
        {
            if (s_Instance == null) s_Instance = new GameObject("UIManager").AddComponent<UIManager>();
            return s_Instance;
        }
    }

    public static bool Exists() { return s_Instance != null; }

    void Awake() { if (s_Instance == null) s_Instance = this; }

    void OnDestroy() { if (s_Instance == this) s_Instance = null; }

    /// True while any LockInput is not yet matched by an UnlockInput.
    public bool blockInput { get { return locks > 0; } }

    public void LockInput() { locks++; }
    public void UnlockInput() { locks = Math.Max(0, locks - 1); }

    public void AddMouseTouchPtrListener(PointerInfoDelegate del) { listeners += del; }
    public void RemoveMouseTouchPtrListener(PointerInfoDelegate del) { listeners -= del; }

    /// Whether the last event of this pointer went to a control.
    public bool DidPointerHitUI(int id) { return hitUI.Contains(id); }

    /// The host's side: a pointer goes down, moves, or comes up at a screen point.
    public void Pointer(POINTER_INFO.INPUT_EVENT evt, Vector3 screenPos)
    {
        IUIObject target = evt == POINTER_INFO.INPUT_EVENT.PRESS || last.initialObj == null ? ControlAt(screenPos) : last.initialObj;
        if (evt != POINTER_INFO.INPUT_EVENT.PRESS && evt != POINTER_INFO.INPUT_EVENT.DRAG && target != null && ControlAt(screenPos) != target)
            evt = POINTER_INFO.INPUT_EVENT.RELEASE_OFF;
        Dispatch(evt, screenPos, target);
    }

    /// The host's side: a tap on the named control, as a player's finger would land on it.
    public bool Tap(string controlName)
    {
        IUIObject[] named = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<IUIObject>()
            .Where(c => c.name == controlName && c.gameObject.activeInHierarchy).ToArray();
        Vector3 pos = Vector3.zero;
        IUIObject control = named.FirstOrDefault(c => OnScreen(c, out pos)) ?? named.FirstOrDefault();
        if (control == null) return false;
        Dispatch(POINTER_INFO.INPUT_EVENT.PRESS, pos, control);
        Dispatch(POINTER_INFO.INPUT_EVENT.TAP, pos, control);
        return true;
    }

    /// Whether a camera that draws the control's layer has it in front and on the screen, and where.
    static bool OnScreen(IUIObject control, out Vector3 screen)
    {
        screen = Vector3.zero;
        foreach (Camera cam in Camera.allCameras.OrderByDescending(c => c.depth))
        {
            if ((cam.cullingMask & (1 << control.gameObject.layer)) == 0) continue;
            Vector3 vp = cam.WorldToViewportPoint(control.transform.position);
            if (vp.z <= 0f || vp.z > cam.farClipPlane || vp.x < 0f || vp.x > 1f || vp.y < 0f || vp.y > 1f) continue;
            screen = cam.ViewportToScreenPoint(vp);
            return true;
        }
        return false;
    }

    void Dispatch(POINTER_INFO.INPUT_EVENT evt, Vector3 screenPos, IUIObject target)
    {
        if (blockInput) return;
        POINTER_INFO ptr = new POINTER_INFO
        {
            id = 0,
            evt = evt,
            active = evt == POINTER_INFO.INPUT_EVENT.PRESS || evt == POINTER_INFO.INPUT_EVENT.DRAG,
            devicePos = screenPos,
            origPos = evt == POINTER_INFO.INPUT_EVENT.PRESS ? screenPos : last.origPos,
            inputDelta = evt == POINTER_INFO.INPUT_EVENT.PRESS ? Vector3.zero : screenPos - last.devicePos,
            camera = Camera.main,
            initialObj = evt == POINTER_INFO.INPUT_EVENT.PRESS ? target : last.initialObj,
            targetObj = target,
        };
        if (ptr.camera != null)
        {
            ptr.ray = ptr.camera.ScreenPointToRay(screenPos);
            Physics.Raycast(ptr.ray, out ptr.hitInfo);
        }
        last = ptr;
        // A disabled control still takes the pointer from the world; it only does not answer.
        bool hit = target != null && target.gameObject.activeInHierarchy;
        bool usable = hit && target.controlIsEnabled;
        if (hit) hitUI.Add(ptr.id); else hitUI.Remove(ptr.id);
        try
        {
            if (usable) target.OnInput(ref ptr);
        }
        catch (Exception e) { Debug.LogException(e); }
        if (listeners != null)
            foreach (PointerInfoDelegate listener in listeners.GetInvocationList())
                try { listener(ptr); }
                catch (Exception e) { Debug.LogException(e); }
        if (!ptr.active) last.initialObj = null;
    }

    /// The enabled control whose collider a camera's ray through the point meets first.
    static IUIObject ControlAt(Vector3 screenPos)
    {
        foreach (Camera cam in Camera.allCameras.OrderByDescending(c => c.depth))
        {
            Ray ray = cam.ScreenPointToRay(screenPos);
            foreach (RaycastHit hit in Physics.RaycastAll(ray, cam.farClipPlane, cam.cullingMask).OrderBy(h => h.distance))
                if (hit.collider.GetComponent(typeof(IUIObject)) is IUIObject control) return control;
        }
        return null;
    }
}
