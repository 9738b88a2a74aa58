/*
 * Plays clips from a named list at a position, the origin by default, and logs a warning when no
 * item has the name.
 */
using UnityEngine;

[System.Serializable]
public class SfxPool:ScriptableObject{
	public SfxPoolItem[] items;
	public virtual SfxPoolItem getSfx(string n){
		// If two items share a name, the first one wins.
		return System.Array.Find(items, x => x.name==n);
	}
	public virtual void playSfx(string n){
		playSfx(n, Vector3.zero);
	}
	public virtual void playSfx(string n, Vector3 pos){
		var item = getSfx(n);
		if(item != null) AudioManager.PlayClipAtPoint(item.clip, pos);
		else Debug.LogWarning("No such sfx in "+this+": "+n);
	}
}
