/*
 * Keeps one of several screen-size variants of an object and destroys the rest, chosen by
 * Screen.width at Awake.
 */
using System;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MipMapForScreenWidth
{
    public int width;

    public GameObject mipmap;

    public MipMapForScreenWidth()
    {
    }
}

[Serializable]
public class CustomMipMap : MonoBehaviour
{
    public MipMapForScreenWidth[] mipmaps;

    public CustomMipMap()
    {
    }

    public virtual void Awake()
    {
        GameObject gameObject = null;
        MipMapForScreenWidth[] array = mipmaps;
        // Each entry whose width fits replaces the one kept before it, so the last fitting entry
        // in array order survives; with widths 0, 960, 2048 and a 1136-pixel screen, 960 stays.
        for (int i = 0; i < array.Length; i++)
        {
            var x = array[i];
            if (Screen.width >= x.width)
            {
                if ((gameObject) != null)
                {
                    Destroy(gameObject);
                }
                gameObject = x.mipmap;
            }
            else
            {
                Destroy(x.mipmap);
            }
        }
    }

    public virtual void Main()
    {
    }
}
