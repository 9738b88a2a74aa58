/*
 * On every enable, destroys the GameObject when destroy is set; otherwise deactivates it and its
 * children.
 */
using UnityEngine;

public class HideObjectInAndroidBuild : MonoBehaviour
{
	public bool destroy;

	void OnEnable()
	{
        if (destroy)
            Destroy(gameObject);
        else
            gameObject.SetActiveRecursively(false);
	}
}
