using System;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
/// <summary>
/// Shared fields for explosives. ignoreNextDisable is hidden from the inspector.
/// </summary>
[Serializable]

public class ExplosivesInterface : MonoBehaviour
{
    [HideInInspector] public bool ignoreNextDisable;
    public float damage;
}
