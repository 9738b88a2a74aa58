/*
 * Timed powerup that boosts objects tagged Defender. On activation it emits fist and spark
 * particles on them and sets each StoreItem's damage and speed multipliers. Reapply extends the
 * boost to defenders found since then. Deactivate resets the multipliers to 1 and stops the
 * sparks. AffectedObjects carries the boosted set between these calls, so Activate must run before
 * Reapply or Deactivate.
 */
using UnityEngine;

[System.Serializable]
public class HeroismPowerup : TimedPowerup {
	/// <summary>
	/// Set by Activate and replaced by each Reapply; Deactivate resets only the objects listed
	/// here.
	/// </summary>
	GameObject[] AffectedObjects;
	public float DamageBoost = 1.5f;
	public float ReloadTimeBoost = 0.5f;

	public HeroismPowerup() {
		Duration = 6;
	}

	/// <summary>
	/// Copies the tuning values so one configured instance can seed another.
	/// </summary>
	public HeroismPowerup(HeroismPowerup hp) {
		DamageBoost = hp.DamageBoost;
		ReloadTimeBoost = hp.ReloadTimeBoost;
		Duration = hp.Duration;
	}

	public override void Reapply() {
		base.Reapply();

		GameObject[] defenders = GameObject.FindGameObjectsWithTag("Defender");
		foreach(GameObject defender in defenders) {
			bool found = false;
			// Linear scan, so n defenders against m boosted objects cost n×m comparisons; already
			// boosted ones are skipped so they get no repeat particles or boost.
			foreach(GameObject affected in AffectedObjects) {
				if(affected == defender) {
					found = true;
					break;
				}
			}

			if(!found) {
				AffectObject(defender);
			}
		}

		AffectedObjects = defenders;
	}

	private void AffectObject(GameObject go) {
		GuiPowerupsManager.Instance.m_FistParticleAnimator.EmitParticle(go);
		GuiPowerupsManager.Instance.m_HeroismSparks.EmitParticle(go);

		StoreItem item = go.transform.GetComponent(typeof(StoreItem)) as StoreItem;
		if (item != null) {
			item.setDamageBoost(DamageBoost);
			item.setSpeedBoost(ReloadTimeBoost);
		}		
	}

	public override void Activate() {
		base.Activate();

		AffectedObjects = GameObject.FindGameObjectsWithTag("Defender");
		
		GuiPowerupsManager.Instance.m_FistParticleAnimator.EmitParticles(AffectedObjects);
		// Keeps the fist particles up until Deactivate clears the flag.
		FistParticleAnimator.Uphold = true;

		GuiPowerupsManager.Instance.m_HeroismSparks.EmitParticles(AffectedObjects);
		
		foreach(GameObject go in AffectedObjects) {
			StoreItem item = go.transform.GetComponent(typeof(StoreItem)) as StoreItem;
			if (item != null) {
				item.setDamageBoost(DamageBoost);
				item.setSpeedBoost(ReloadTimeBoost);
			}
		}
	}

	public override void Deactivate() {
		base.Deactivate();

		FistParticleAnimator.Uphold = false;

		GuiPowerupsManager.Instance.m_HeroismSparks.Stop();

		foreach(GameObject go in AffectedObjects) {
			if(go == null)
				continue;
			StoreItem item = go.GetComponent(typeof(StoreItem)) as StoreItem;
			if(item) {
				item.setDamageBoost(1.0f);
				item.setSpeedBoost(1.0f);
			}
		}
	}
}
