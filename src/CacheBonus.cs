/// <summary>
/// A bonus whose apply adds power to the player's money as soon as apply is called.
/// </summary>
[System.Serializable]
public class CacheBonus : Bonus {
	public int power;

	public CacheBonus() {
	}
	public override System.Collections.IEnumerator apply() {
		Player.instance.addMoney(this.power);
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
}
