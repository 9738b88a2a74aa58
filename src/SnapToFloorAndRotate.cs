/*
 * On start, moves the object to 0.02 units above the grid's height, keeping x and z; without a
 * grid instance nothing moves.
 */
using UnityEngine;

public class SnapToFloorAndRotate : MonoBehaviour {
	public virtual void Start () {
		TryToSnap();
	}
	
	public virtual void TryToSnap() {
		if (Grid.instance)
		{
			var v3 = transform.position;
			v3.y = Grid.instance.transform.position.y + 0.02f;
			transform.position = v3;
		}
	}
}
