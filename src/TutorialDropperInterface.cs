/*
 * A base tutorial dropper whose virtual Drop does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialDropperInterface : MonoBehaviour
{
    public virtual void Drop()
    {
    }
}
