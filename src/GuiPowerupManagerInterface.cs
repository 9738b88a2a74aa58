/*
 * Holds the level's power-up manager in a static slot; here every hook does nothing and
 * RefundPowerups gives 0 until a subclass overrides them, while FireConsumePowerup passes a
 * consumed power-up's name to OnConsumePowerup's subscribers.
 */
using System;
using UnityEngine;

/// <summary>
/// Base of the level's power-up manager; the actions do nothing until overridden.
/// </summary>
public class GuiPowerupManagerInterface : MonoBehaviour
{
    [NonSerialized]
    public static GuiPowerupManagerInterface InterfaceInstance;

    public event Action<string> OnConsumePowerup;

    public void FireConsumePowerup(string powerupType)
    {
        // With no subscriber the event is null, and this check keeps the call from throwing.
        if (OnConsumePowerup != null)
        {
            OnConsumePowerup(powerupType);
        }
    }

    public virtual void AddUsePowerupListener(UsePowerupDelegate del)
    {
    }

    public virtual void RemoveUsePowerupListener(UsePowerupDelegate del)
    {
    }

    public virtual void OnGameFinished()
    {
    }

    public virtual void OnZombieSpawn(Transform tr)
    {
    }

    public virtual void OnZombieKilled(Transform tr)
    {
    }

    public virtual int RefundPowerups()
    {
        return 0;
    }
}
