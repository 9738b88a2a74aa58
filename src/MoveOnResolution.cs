/*
 * In Awake, on screens narrower than 1024 pixels, shifts the object's local position once by
 * MoveOnIphones.
 */
using UnityEngine;

public class MoveOnResolution : MonoBehaviour
{
    public Vector3 MoveOnIphones = Vector3.zero;

	void Awake()
    {
        if( Screen.width < 1024 )
        {
            Vector3 pos = transform.localPosition;
            pos += MoveOnIphones;
            transform.localPosition = pos;
        }
	}
}
