/*
 * A collectable that belongs to a Collection. It has a draw weight that defaults to 1 and a
 * container link hidden from the inspector.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class CollectionItem : Collectable
{
    public float probability;
    
        public	GUIContent gui;
    
    public AudioClip collectedSfx;
    
    [HideInInspector]
    public Collection container;
    
    public CollectionItem()
    {
        probability = 1;
    }
    
	public override void PickedUp() {
		// Pickup is handed to the owning collection, so container must be set beforehand.
		container.PickedUp(this);
	}
}
