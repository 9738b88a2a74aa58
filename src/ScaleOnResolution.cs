/*
 * In Awake, on screens narrower than 1024 pixels, multiplies the object's local scale once by
 * ScaleOnIphones.
 */
using UnityEngine;

public class ScaleOnResolution : MonoBehaviour
{
    public float ScaleOnIphones = 0.8f;

	void Awake()
    {
        if( Screen.width < 1024 )
        {
            Vector3 scale = transform.localScale;
            scale *= ScaleOnIphones;
            transform.localScale = scale;
        }
	}
}
