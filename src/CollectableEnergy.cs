/*
 * A collectable with a GUI entry and an amount that defaults to 1; its pickup override does
 * nothing.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class CollectableEnergy : Collectable
{
		    public	GUIContent gui;
    
    public int amount;
    
    public CollectableEnergy()
    {
        amount = 1;
    }
    
	public override void PickedUp() {
	}
}
