/*
 * On an OnHit message, detaches children first when detachChildren is set, then hands the object
 * to its Recycling component's Destroy.
 */
using UnityEngine;

public class ReturnToPoolOnCollision : MonoBehaviour
{
    public bool detachChildren = false;

	void OnHit()
	{
        if(detachChildren)
        {
            transform.DetachChildren();
        }
		GetComponent<Recycling>().Destroy();
	}
}
