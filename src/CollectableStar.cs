/*
 * Grants amount credits on pickup by spending a negative amount, then runs the base pickup; its
 * sprite text reads, for example, "+5".
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class CollectableStar : Collectable
{
			public	int amount;

    public override void PickedUp() {
		if(SessionManager.instance)
			SessionManager.instance.spendCredits(-amount);
		base.PickedUp();
	}

	public override string GetSpriteText() {
		return "+"+amount;
	}
}
