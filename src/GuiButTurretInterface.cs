using System;
using UnityEngine;

/// <summary>
/// Base of the level's turret shop GUI; the actions do nothing until overridden.
/// </summary>
public class GuiButTurretInterface : MonoBehaviour
{
    [NonSerialized]
    public static GuiButTurretInterface InterfaceInstance;

    public event Action<GameObject> OnTurretPlaced;

    public void FireTurretPlaced(GameObject turret)
    {
        if (OnTurretPlaced != null)
        {
            OnTurretPlaced(turret);
        }
    }

    public virtual void OnIntroFinished()
    {
    }

    public virtual void OnItemCountChange(bool turrets, int count)
    {
    }

    public virtual void OnRushButton()
    {
    }
}
