/// <summary>
/// A purchasable bonus whose stock count lives in the session store under the asset's name.
/// getAmount asks for the stored value through retrieveData and reports zero while that request is
/// pending. buy either runs applyRoutine, which forwards apply's steps and then decrements and
/// stores the count, or, when the count is zero, falls back to unlock. Subclasses override apply
/// and the getters to define the effect.
/// </summary>
[System.Serializable]
public class Bonus : UnityEngine.ScriptableObject {
	public int price;
	public UnityEngine.GUIContent gui;
	public int amount;
	/// <summary>
	/// Holds whatever SessionManager.retrieveData returned once a request is made, and true after
	/// the callback has parsed the amount; while it is truthy retrieveData makes no further
	/// request.
	/// </summary>
	private object retrieved;

	public Bonus() {
	}
	public virtual int getAmount() {
		retrieveData();
		// Returns zero while a session manager exists and the fetch has not completed; with no
		// session manager the local amount is used as is.
		return !(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.retrieved, true) && SessionManager.instance) ? amount : 0;
	}
	public virtual string getName() {
		return this.name;
	}
	public virtual PlacementType getPlacementType() {
		return (PlacementType)((int)PlacementType.Ground);
	}
	public virtual int getPrice() {
		return this.price;
	}
	public virtual float getRange() {
		return 0f;
	}
	public virtual int getUnlockLevel() {
		return 0;
	}
	public virtual bool locked() {
		return false;
	}
	public virtual UnityEngine.GUIContent buyGui() {
		return new UnityEngine.GUIContent(getAmount().ToString(), (UnityEngine.Texture)null, this.gui.tooltip);
	}
	public virtual UnityEngine.Texture getImage() {
		return this.gui.image;
	}
	public virtual void retrieveData() {
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(this.retrieved))
		{
			return;
		}
		if (!SessionManager.instance || !SessionManager.instance.gameObject.active)
		{
			return;
		}
		this.retrieved = SessionManager.retrieveData(new string[] { this.name }, new CompilerGenerated.RetrieveDataCallback((System.Collections.Hashtable data) => {
			object a = data[this.name];
			if (!(a is string))
			{
				a = Boo.Lang.Runtime.RuntimeServices.Coerce(a, typeof(string));
			}
			// A stored value that does not parse leaves amount at zero.
			int.TryParse((string)a, out this.amount);
			this.retrieved = true;
		}
		));
	}
	public virtual bool enabled() {
		return true;
	}
	public virtual System.Collections.IEnumerable unlock() {
		if (getAmount() <= 0)
		{
		return CreateUnlockRoutine();
		}
		return null;
	}
	public virtual System.Collections.IEnumerable buy() {
		if (getAmount() != 0)
		{
			return applyRoutine();
		}
		return unlock();
	}
	public virtual System.Collections.IEnumerator apply() {
		yield return null;
	}
	public virtual System.Collections.IEnumerable applyRoutine() {
		System.Collections.IEnumerator inner = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.apply());
		while (inner.MoveNext())
		{
			object current = inner.Current;
			// A "cancel" step ends the routine early, so the amount is neither decremented nor
			// stored.
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(current, "cancel"))
			{
				yield break;
			}
			yield return current;
		}
		this.amount = this.amount - 1;
		Boo.Lang.Hash data = new Boo.Lang.Hash();
		data.Add(this.name, this.amount);
		SessionManager.storeData(data, new CompilerGenerated.StoreDataCallback(this.OnDataStored));
	}
	[Boo.Lang.DuckTypedAttribute()]
	public virtual object Clone() {
		return this.MemberwiseClone();
	}
	internal System.Collections.IEnumerable CreateUnlockRoutine() {
		yield return null;
	}
	internal void OnDataStored(bool response) {
	}
}
