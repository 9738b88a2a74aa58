/*
 * Empty component with no fields or behaviour that also runs in edit mode.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class SnapToGrid : MonoBehaviour {
	public SnapToGrid         	( ) {}

	public virtual void Main() {}
}
