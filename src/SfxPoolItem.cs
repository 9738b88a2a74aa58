/*
 * Pairs a clip with the name that SfxPool finds it by.
 */
using UnityEngine;

[System.Serializable]
public class SfxPoolItem{
	public string name;
	public AudioClip clip;
}
