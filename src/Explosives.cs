/*
 * Deals area damage when the object is disabled. It spawns the explosion effect two units up,
 * finds targetLayer objects within the damage curve's last key time, and hits each one after a
 * delay that grows with its distance.
 */
using System;

[System.Serializable]
public class Explosives : ExplosivesInterface
{
	public UnityEngine.Transform explosion;
	public UnityEngine.LayerMask targetLayer;
	public UnityEngine.AnimationCurve damageCurve;
	
	public Explosives()
	{
		// The default curve is flat at 1 out to 4 units, so every target within 4 takes full
		// damage. The radius is the last key's time, so the curve needs at least one key.
		damageCurve = new UnityEngine.AnimationCurve(new UnityEngine.Keyframe[] { new UnityEngine.Keyframe(0f, 1f), new UnityEngine.Keyframe(4f, 1f) });
	}
	public override void Reset()
	{
		targetLayer = (1 << UnityEngine.LayerMask.NameToLayer("Attackers"));
	}
	public override void OnDisable()
	{
		// Disabling during quit or level load is not treated as a detonation.
		if (GameControl.quitting || UnityEngine.Application.isLoadingLevel)
			return;
		if (this.explosion)
		{
			Recycling.Instantiate(this.explosion, this.transform.position
					 + new UnityEngine.Vector3(0, 2, 0), UnityEngine.Quaternion.identity);
		}
		float maxCurveRange = damageCurve.keys[damageCurve.keys.Length - 1].time;
		System.Collections.Generic.IEnumerable<UnityEngine.GameObject> attackers = Geometry.OverlapSphere(this.transform.position, maxCurveRange, this.targetLayer);
		foreach (UnityEngine.GameObject a in attackers)
		{
			// The coroutine runs on the target's own behaviour because this one is being disabled.
			// With no behaviour, the steps run at once and the wait is skipped.
			UnityEngine.MonoBehaviour mb = (UnityEngine.MonoBehaviour)a.GetComponent(typeof(UnityEngine.MonoBehaviour));
			if (mb)
			{
				mb.StartCoroutine(this.blast(a.transform));
			}
			else
			{
				System.Collections.IEnumerator steps = this.blast(a.transform);
				while (steps.MoveNext())
				{
				}
			}
		}
	}
	public override System.Collections.IEnumerator blast(UnityEngine.Transform t)
	{
		float dist = UnityEngine.Vector3.Distance(t.position, this.transform.position);
		// Damage uses the distance at detonation: with damage 50, a target 3 units away takes 50
		// times curve(3) after 0.03 seconds.
		DamageInfo dmg = new DamageInfo(this.damage * damageCurve.Evaluate(dist), UnityEngine.Vector3.zero);
		yield return new UnityEngine.WaitForSeconds(dist * 0.01f);
		if (t != null)
		{
			t.SendMessage("applyPierce", dmg, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}

	public override void setDamage(DamageInfo dmg)
	{
		this.damage = dmg.power;
	}

	public override void OnDrawGizmosSelected()
	{
		UnityEngine.Gizmos.color = UnityEngine.Color.red;
		UnityEngine.Gizmos.DrawWireSphere(this.transform.position, damageCurve.keys[damageCurve.keys.Length - 1].time);
	}
}
