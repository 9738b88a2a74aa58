/*
 * On enable in non-debug builds, either destroys the GameObject or, when destroy is false,
 * deactivates it recursively. Debug builds leave it untouched.
 */
using UnityEngine;

public class HideObjectInReleaseBuild : MonoBehaviour
{
    public bool destroy;

	void OnEnable()
	{
		if (!Debug.isDebugBuild)
        {
            if (destroy)
                Destroy(gameObject);
            else
                gameObject.SetActiveRecursively(false);
        }
	}
}
