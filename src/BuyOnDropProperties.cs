/*
 * Store item bought by dragging it to a spot. buyAndPlace charges the price, clones this object at
 * the drop point and returns the clone's StoreItem. BeginPlacing and CancelPlacing call ShowHud
 * and HideHud on hudOwner.
 */
using System;

[System.Serializable]
public class BuyOnDropProperties : Properties
{
	public string DragIcon;
	
	public UnityEngine.MonoBehaviour hudOwner;
	
	Action hideDelegate;
	Action showDelegate;
	
	public BuyOnDropProperties()
	{
	}

	public override void apply()
	{
	}
	public override StoreItem buyAndPlace(UnityEngine.Vector3 position, int x, int z)
	{
		Player.instance.addMoney(-(this.getPrice()));
		 var n = UnityEngine.Object.Instantiate(this.transform) as UnityEngine.Transform;
		n.position = position;
		return n.GetComponent<StoreItem>();
	}
	public override string getDragIcon()
	{
		return this.DragIcon;
	}
	

	public override void BeginPlacing()
	{
	  if (hudOwner == null)
	    return;
	  // The delegate is bound by name once, to the hudOwner present on the first call. The method
	  // must be a parameterless void instance method, or CreateDelegate throws.
	  if (null == showDelegate)
	    showDelegate = Delegate.CreateDelegate (typeof(Action), hudOwner, "ShowHud") as Action;
	  if (null != showDelegate)
	    showDelegate.Invoke ();
	}
	public override void CancelPlacing()
	{
	  if (hudOwner == null)
	    return;
	  if (null == hideDelegate)
	    hideDelegate = Delegate.CreateDelegate (typeof(Action), hudOwner, "HideHud") as Action;
	  if (null != hideDelegate)
	    hideDelegate.Invoke ();
	}
	
}
