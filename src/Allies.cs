/*
 * Component holding a window style, an ally array and a selected index.
 */
using System;
using UnityEngine;

[Serializable]
public class Allies : MonoBehaviour
{
    public GUIStyle windowStyle;

    private UnityScript.Lang.Array allies;
    private int selected;

    public Allies()
    {
        // Selection starts at -1, before any ally is picked.
        selected = -1;
    }
}
