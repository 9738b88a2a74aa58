/*
 * Holds a cursor texture and its hotspot offset as one serializable value.
 */
using System;
using UnityEngine;

[Serializable]
public class CursorInfo
{
    public Texture2D image;
    public Vector2 hotSpot;
}
