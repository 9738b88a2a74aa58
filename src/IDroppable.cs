/*
 * Lets an object be dropped at a world position, returning a GameObject.
 */
using UnityEngine;

public interface IDroppable {
	GameObject drop(Vector3 pos);
}
