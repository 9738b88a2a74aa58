using System;
using UnityEngine;

/// <summary>
/// Base of the level's time control: pausing, resuming and slow motion. The getters and actions
/// do nothing until overridden.
/// </summary>
public class GuiTimeControlInterface : MonoBehaviour
{
    /// <summary>
    /// Each reason keeps its own slow-motion factor; the values index that array from 0.
    /// </summary>
    public enum ESlomoReason
    {
        PAUSED,
        SCRIPTED,
        AIRSTRIKE_PENDING,
        SLOMO_REASON_PLACE,
        DeathFocus
    }

    [NonSerialized]
    public static GuiTimeControlInterface InterfaceInstance;
    public bool blockPauseMenu;

    public event Action OnTimeStart;
    public event Action OnTimeStop;
    public event Action OnShowPauseMenu;

    public virtual void StopTime()
    {
    }

    public virtual void StartTime()
    {
    }

    public virtual void StartTimeWithSlomo()
    {
    }

    public virtual void SetSlomo(float value, ESlomoReason reason)
    {
    }

    /// <summary>
    /// The tower selection's sell dialog slows time as placing a turret does.
    /// </summary>
    public void SetSlomo(float value)
    {
        SetSlomo(value, ESlomoReason.SLOMO_REASON_PLACE);
    }

    public virtual void OnGameFinished()
    {
    }

    public virtual void HidePauseMenu()
    {
    }

    public void CallOnTimeStart()
    {
        if (OnTimeStart != null)
        {
            OnTimeStart();
        }
    }

    public void CallOnTimeStop()
    {
        if (OnTimeStop != null)
        {
            OnTimeStop();
        }
    }

    public void CallOnShowPauseMenu()
    {
        if (OnShowPauseMenu != null)
        {
            OnShowPauseMenu();
        }
    }
}
