/// <summary>
/// Static multicast delegates shared by every EventSource let other code hear about spawns, kills,
/// money gains and rushes without holding the objects. Each instance raises OnInstantiate in Start
/// and, when it has a DamageReceiver, hooks its own kill listener, so a death raises OnKill and may
/// trigger collection drops.
/// </summary>
[System.Serializable]
public class EventSource : UnityEngine.MonoBehaviour {
	public string[] tags;
	[System.NonSerialized()]
	public static CompilerGenerated.EventSourceListener OnInstantiate;
	[System.NonSerialized()]
	public static CompilerGenerated.EventSourceListener OnKill;
	[System.NonSerialized()]
	public static CompilerGenerated.WaveFinishedListener OnAddMoney;
	[System.NonSerialized()]
	public static CompilerGenerated.Callback OnRush;

	public EventSource() {
	}
	/// <summary>
	/// Delegate.Combine returns a new delegate, so the static field is reassigned; removing a
	/// listener that was never added leaves it unchanged.
	/// </summary>
	public static void AddInstantiateListener(CompilerGenerated.EventSourceListener @delegate) {
		EventSource.OnInstantiate = System.Delegate.Combine(EventSource.OnInstantiate, @delegate) as CompilerGenerated.EventSourceListener;
	}
	public static void RemoveInstantiateListener(CompilerGenerated.EventSourceListener @delegate) {
		EventSource.OnInstantiate = System.Delegate.Remove(EventSource.OnInstantiate, @delegate) as CompilerGenerated.EventSourceListener;
	}
	public static void AddKillListener(CompilerGenerated.EventSourceListener @delegate) {
		EventSource.OnKill = System.Delegate.Combine(EventSource.OnKill, @delegate) as CompilerGenerated.EventSourceListener;
	}
	public static void RemoveKillListener(CompilerGenerated.EventSourceListener @delegate) {
		EventSource.OnKill = System.Delegate.Remove(EventSource.OnKill, @delegate) as CompilerGenerated.EventSourceListener;
	}
	public static void AddMoneyListener(CompilerGenerated.WaveFinishedListener @delegate) {
		EventSource.OnAddMoney = System.Delegate.Combine(EventSource.OnAddMoney, @delegate) as CompilerGenerated.WaveFinishedListener;
	}
	public static void RemoveMoneyListener(CompilerGenerated.WaveFinishedListener @delegate) {
		EventSource.OnAddMoney = System.Delegate.Remove(EventSource.OnAddMoney, @delegate) as CompilerGenerated.WaveFinishedListener;
	}
	public static void FireOnMoneyAdd(int val) {
		// An empty invocation list is null, and invoking it would throw, hence the check in each
		// Fire method.
		if (EventSource.OnAddMoney != null)
		{
			EventSource.OnAddMoney(val);
		}
	}
	public static void AddRushListener(CompilerGenerated.Callback @delegate) {
		EventSource.OnRush = System.Delegate.Combine(EventSource.OnRush, @delegate) as CompilerGenerated.Callback;
	}
	public static void RemoveRushListener(CompilerGenerated.Callback @delegate) {
		EventSource.OnRush = System.Delegate.Remove(EventSource.OnRush, @delegate) as CompilerGenerated.Callback;
	}
	public static void FireOnRush() {
		if (EventSource.OnRush != null)
		{
			EventSource.OnRush();
		}
	}
	public virtual void FireOnKill() {
		if (EventSource.OnKill != null)
		{
			EventSource.OnKill(this);
		}
	}
	public virtual void Start() {
		if (EventSource.OnInstantiate != null)
		{
			EventSource.OnInstantiate(this);
		}
		DamageReceiver damageReceiver = (DamageReceiver) this.GetComponent(typeof(DamageReceiver));
		if (damageReceiver)
		{
			damageReceiver.AddKillListener(new CompilerGenerated.KillListener(this.OnKilled));
		}
	}
	public virtual void OnKilled(DamageReceiver dr, DamageInfo dmg) {
		this.FireOnKill();
		float luckFactor = dmg.powerUpLuck;
		// Random.value lies in 0 to 1, so each whole unit of powerUpLuck gives one certain drop
		// call and the fraction a chance: with 1.5 the first test always passes, the second passes
		// about half the time at 0.5, and at -0.5 the loop stops.
		for (float i = luckFactor; UnityEngine.Random.value <= i; --i ) if (CollectionManager.instance) CollectionManager.instance.OnKilled(this.gameObject);
	}
}
