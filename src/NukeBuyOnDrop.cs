/*
 * Same buy flow as its base: it charges the price, clones this object at the drop point and
 * returns the clone's StoreItem.
 */
using System;

[System.Serializable]
public class NukeBuyOnDrop : BuyOnDropProperties
{
	public NukeBuyOnDrop()
	{
	}
	public override StoreItem buyAndPlace(UnityEngine.Vector3 position, int x, int z)
	{
		Player.instance.addMoney(-(this.getPrice()));
		var n = UnityEngine.Object.Instantiate(this.transform) as UnityEngine.Transform;
		n.position = position;
		return (StoreItem)n.GetComponent(typeof(StoreItem));
	}
}
