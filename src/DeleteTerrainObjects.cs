/*
 * Its Awake method is empty, so the component does nothing.
 */
using UnityEngine;

public class DeleteTerrainObjects : MonoBehaviour {
	void Awake(){
	}
}
