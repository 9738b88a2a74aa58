/*
 * Holds inspector-set references to a star counter text, two star sprites, an animation and a zero
 * flag.
 */
using UnityEngine;

public class StarAnimationControl : MonoBehaviour {
	public SpriteText starCounter; 
	public PackedSprite star;
	public PackedSprite starGray;
	public Animation starAnimation;
	public bool allowZero;
	
	public virtual void OnEnable() {
		if(!Application.isPlaying)
			return;
	}
}
