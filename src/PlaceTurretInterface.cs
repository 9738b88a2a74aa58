/*
 * A base turret-placement hook with a shared static Instance; its setPrefab does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class PlaceTurretInterface : MonoBehaviour
{
    [NonSerialized]
    public static PlaceTurretInterface Instance;

    public virtual void setPrefab(Transform p)
    {
    }
}
