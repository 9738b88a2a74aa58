/// <summary>
/// Holds the scene's bonus assets and a static instance set in Awake and cleared in OnDestroy.
/// Granting a bonus stores the incremented count first and raises the in-memory amount only when
/// the store callback fires.
/// </summary>
[System.Serializable]
public class BonusManager : UnityEngine.MonoBehaviour {
	public Bonus[] bonuses;
	[System.NonSerialized()]
	public static BonusManager instance;
	private UnityScript.Lang.Array pendingBonuses;

	public BonusManager() {
	}
	public virtual void Awake() {
		BonusManager.instance = this;
	}
	public virtual void OnDestroy() {
		BonusManager.instance = null;
	}
	public virtual void addBonus(Bonus bonus, Boo.Lang.ICallable callback) {
		System.Collections.Hashtable data = new Boo.Lang.Hash();
		data.Add(bonus.name, bonus.amount + 1);
		SessionManager.storeData(data, new CompilerGenerated.StoreDataCallback((bool response) => {
			bonus.amount = bonus.amount + 1;
			if (callback != null)
			{
				callback.Call(new object[0]);
			}
		}));
	}
	public virtual Bonus findBonus(string bonusName) {
		Bonus[] list = this.bonuses;
		for (int i = 0; i < list.Length; i++)
		{
			if (list[i].name == bonusName)
			{
				return list[i];
			}
		}
		return null;
	}
	public virtual void acceptBonus(System.Collections.Hashtable bonusData, Boo.Lang.ICallable callback) {
		Bonus bonus = this.findBonus(bonusData["data"].ToString().Split(new char[] { "."[0], '\u0002' })[1]);
		this.addBonus(bonus, (Boo.Lang.ICallable)new CompilerGenerated.Closure(() => callback.Call(new object[] { bonusData })));
	}
}
