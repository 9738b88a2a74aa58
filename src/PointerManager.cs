using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands each pointer event of EZ GUI to the level's listeners in order of priority, lowest value
/// first, until one of them uses the event.
/// </summary>
public class PointerManager : MonoBehaviour
{
    public static PointerManager instance;
    public bool BlockInputs;
    private List<KeyValuePair<float, UIManager.PointerInfoDelegate>> listeners = new List<KeyValuePair<float, UIManager.PointerInfoDelegate>>();
    private bool used;

    public static bool Exists()
    {
        return instance != null;
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UIManager.instance.AddMouseTouchPtrListener(OnPointer);
    }

    void OnDestroy()
    {
        if (UIManager.instance)
        {
            UIManager.instance.RemoveMouseTouchPtrListener(OnPointer);
        }
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Listeners of equal priority are called in the order they were added.
    /// </summary>
    public void AddInputListener(float priority, UIManager.PointerInfoDelegate listener)
    {
        int index = listeners.FindLastIndex(l => l.Key <= priority) + 1;
        listeners.Insert(index, new KeyValuePair<float, UIManager.PointerInfoDelegate>(priority, listener));
    }

    public void RemoveTapListener(UIManager.PointerInfoDelegate listener)
    {
        listeners.RemoveAll(l => l.Value == listener);
    }

    /// <summary>
    /// Stops the current event from reaching the listeners after the one that is running.
    /// </summary>
    public void UseCurrentEvent()
    {
        used = true;
    }

    void OnPointer(POINTER_INFO ptr)
    {
        if (BlockInputs)
        {
            return;
        }
        used = false;
        foreach (KeyValuePair<float, UIManager.PointerInfoDelegate> listener in listeners.ToArray())
        {
            listener.Value(ptr);
            if (used)
            {
                // Whatever ends a press reaches every listener, as each may have seen the press;
                // for those after the one that used it, it ends the press without being a tap.
                if (ptr.active)
                {
                    break;
                }
                ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE_OFF;
            }
        }
    }
}
