/*
 * Holds a gift recipient and a window style; the component has no behaviour of its own.
 */
using System;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SendGift : MonoBehaviour
{
    public object recipient;

    public GUIStyle windowStyle;

    public SendGift()
    {
    }

    public virtual void Main()
    {
    }
}
