/*
 * Closes its object on back, by destroying or deactivating it, then notifies every listener added
 * through AddBackListener; a reset request clears the session first.
 */
using System;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class HidePanel : MonoBehaviour
{
    public bool destroy;

    private CompilerGenerated.Callback OnBackCall;

    public HidePanel()
    {
    }

    public virtual void AddBackListener(CompilerGenerated.Callback @delegate)
    {
        OnBackCall = (CompilerGenerated.Callback) System.Delegate.Combine(OnBackCall, @delegate);
    }

    public virtual void OnBack()
    {
        if (destroy)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActiveRecursively(false);
        }
        // Unity destroys objects at frame end, so the listeners still run after Destroy.
        if (OnBackCall != null)
        {
            OnBackCall();
        }
    }

    public virtual void OnResetGame()
    {
        SessionManager.instance.Reset();
        OnBack();
    }

    public virtual void Main()
    {
    }
}
