/*
 * Buying places a copy at this object's own position and rotation, then deducts the price.
 */
using System;

[System.Serializable]
public class FixedPosProperties : Properties
{
	public FixedPosProperties()
	{
	}

	public override void apply()
	{
		UnityEngine.Object.Instantiate(this.transform, this.transform.position, this.transform.rotation);
		Player.instance.addMoney(-(this.getPrice()));
	}
}
