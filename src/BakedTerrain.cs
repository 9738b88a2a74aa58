/*
 * Shows a red wire box in the editor, size by 5 by size, centred on the object.
 */
using UnityEngine;

public class BakedTerrain : MonoBehaviour {

	public float size = 40f;
	
	public Vector3 Size {
		get {
			return new Vector3(size, 5.0f, size);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position, Size);
	}
}
