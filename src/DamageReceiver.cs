/*
 * Tracks an enemy's health, health bar, hit flashes and frozen look, and pays out and notifies
 * listeners when health runs out. Damage enters through applyPierce, which lowers health,
 * refreshes the bar, starts the blink coroutine and calls Die at zero or below. Every material
 * swap goes through updateMaterials, which uses the renderer and material lists that Awake builds
 * in parallel. Die disables the component, so later hits are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DamageReceiver : DamageReceiverInterface
{
	public double health;

	public int value;

	[SerializeField]
	private HealthBar healthBar;

	public Vector3 healthBarOffset;

	public Material hitMaterial;

	public Material hitMaterialElectric;

	public Material frozenMaterial;

	public Transform frozenKillFX;

	public float hitBlinkDuration;

	[System.NonSerialized]
	public float LastSnareTime;

	private HealthBar healthBarInstance;

	/// <summary>
	/// Holds the default material for the entry of renderers at the same index.
	/// </summary>
	private List<Material> currentMaterials;

	private List<Renderer> renderers;

	private bool electricDamage;

	private bool isFrozen;

	private Material currentMaterial;

	[HideInInspector]
	public bool blinking;

	private bool isBlinkMaterial;

	[System.NonSerialized]
	public float originalHealth;

	private float startTime;

	/// <summary>
	/// Multicast delegate of kill listeners, called as the last step of Die.
	/// </summary>
	private CompilerGenerated.KillListener OnKilled;

	private int startWave;
	public DamageReceiver()
	{
		health = 1f;
		value = 1;
		healthBarOffset = new Vector3(0, 3.6f, 0);
		hitBlinkDuration = 0.06f;
	}

	public override Renderer[] Renderers
	{
		get
		{
			// ToArray returns a new array on each call, so callers cannot change the stored list.
			return renderers.ToArray();
		}
	}

	public override void OnDestroy()
	{
		if (healthBarInstance)
		{
			Recycling.Destroy(healthBarInstance.gameObject);
		}
	}

	public override void Awake()
	{
		originalHealth = (float)health;
		renderers = new List<Renderer>();
		currentMaterials = new List<Material>();
		Renderer ui;
		int i = 0;
		Renderer[] componentsInChildren = GetComponentsInChildren<Renderer>();
		for (int len = componentsInChildren.Length; i < len; i++)
		{
			ui = componentsInChildren[i];
			// Renderers on objects named "shadow" are left out of every material swap.
			if (ui.gameObject.name == "shadow")
			{
				continue;
			}
			renderers.Add(componentsInChildren[i]);
			currentMaterials.Add(componentsInChildren[i].material);
		}
	}

	public override Vector3 getHealthBarOffset()
	{
		return healthBarOffset;
	}

	public override void applyRawPierce(float dmg)
	{
		DamageInfo damageInfo = new DamageInfo();
		damageInfo.power = dmg;
		damageInfo.point = Vector3.zero;
		applyPierce(damageInfo);
	}

	public override void applyFrost(bool freeze)
	{
		isFrozen = freeze;
		updateMaterials();
	}

	public override void applyPierce(DamageInfo dmg)
	{
		if (!enabled)
		{
			return;
		}
		health -= dmg.power;
		// The bar refreshes only on positive damage, and its value is clamped so it never shows
		// below zero.
		if (healthBarInstance && !(dmg.power <= 0))
		{
			healthBarInstance.current = Mathf.Max(0, (float)health);
			healthBarInstance.refresh();
		}
		electricDamage = dmg.electricDamage;
		this.StartCoroutine_Auto(blinkMaterial());
		if (health <= 0)
		{
			if (isFrozen && frozenKillFX != null)
			{
				// The frozen kill effect is set on the result of Clone rather than on the caller's
				// DamageInfo.
				dmg = dmg.Clone();
				dmg.customKillFXs = new Transform[] { frozenKillFX };
			}
			Die(dmg);
		}
	}

	public override void Die(DamageInfo dmg)
	{
		if (healthBarInstance)
		{
			Recycling.Destroy(healthBarInstance.gameObject);
		}
		healthBarInstance = null;
		enabled = false;
		Player.instance.kills = Player.instance.kills + 1;
		Player.instance.addMoney(value);
		// For the reward text, the point above the enemy goes to screen space through the main
		// camera and then into the GUI camera's world, with y fixed at -60.
		if (BuyTurretInterface.Instance.floatingText != null && value != 0)
		{
			Camera camera = GameObject.FindWithTag("GuiCamera").GetComponent<Camera>();
			Vector3 vector = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0, 1.5f, 0));
			vector = camera.ScreenToWorldPoint(vector);
			vector.y = -60;
			Recycling recycling = BuyTurretInterface.Instance.floatingText.Instantiate(vector, Quaternion.identity);
			if (recycling != null)
			{
				SpriteText componentInChildren = recycling.GetComponentInChildren<SpriteText>();
				if (componentInChildren != null)
				{
					componentInChildren.Text = "+" + value.ToString();
				}
				recycling.GetComponent<Animation>().Play("FloatingTextFly");
			}
		}
		Player.instance.DamageReceiverKilled(this);
		gameObject.layer = 0;
		if (OnKilled != null)
		{
			OnKilled.Invoke(this, dmg);
		}
	}

	public override void AddKillListener(CompilerGenerated.KillListener @delegate)
	{
		OnKilled = System.Delegate.Combine(OnKilled, @delegate) as CompilerGenerated.KillListener;
	}

	public override void RemoveKillListener(CompilerGenerated.KillListener @delegate)
	{
		OnKilled = System.Delegate.Remove(OnKilled, @delegate) as CompilerGenerated.KillListener;
	}

	public override void updateMaterials()
	{
		// The hit flash wins over the frozen look, which wins over the default, so a flash that
		// ends on a frozen enemy returns it to the frozen material.
		if (isBlinkMaterial)
		{
			ApplyHitMaterial();
		}
		else if (isFrozen)
		{
			ApplyFrozenMaterial();
		}
		else
		{
			ApplyDefaultMaterial();
		}
	}

	public override IEnumerator blinkMaterial()
	{
		// The blinking flag stops hits during a flash from starting another, so only one flash
		// runs at a time.
		if (hitMaterial != null && !blinking)
		{
			blinking = true;
			isBlinkMaterial = true;
			updateMaterials();
			yield return new WaitForEndOfFrame();
			// WaitForSeconds runs on scaled time, so multiplying by Time.timeScale keeps the real
			// duration near fixed; with the default 0.06, electric hits flash for 0.144 seconds
			// and others for 0.048.
			if (electricDamage)
			{
				yield return new WaitForSeconds(Mathf.Max(0.01f, hitBlinkDuration * Time.timeScale * 2.4f));
			}
			else
			{
				yield return new WaitForSeconds(hitBlinkDuration * Time.timeScale * 0.8f);
			}
			isBlinkMaterial = false;
			updateMaterials();
			// This off phase must pass before another flash can start: 0.084 seconds for electric
			// hits and 0.02 otherwise, at the default duration.
			if (electricDamage)
			{
				yield return new WaitForSeconds(Mathf.Max(0.01f, hitBlinkDuration * Time.timeScale * 1.4f));
			}
			else
			{
				yield return new WaitForSeconds(hitBlinkDuration / 3 * Time.timeScale);
			}
			blinking = false;
		}
	}

	public override void ApplyDefaultMaterial()
	{
		currentMaterial = null;
		for (int i = 0; i < renderers.Count; i++)
		{
			if (renderers[i])
			{
				renderers[i].material = currentMaterials[i];
			}
		}
	}

	public override void SetDefaultMaterial(Material m)
	{
		// Replaces every stored default, so later returns from the hit or frozen look use m.
		for (int i = 0; i < currentMaterials.Count; i++)
		{
			currentMaterials[i] = m;
		}
		ApplyDefaultMaterial();
	}

	public override void ApplyHitMaterial()
	{
		if (electricDamage && hitMaterialElectric)
		{
			ApplyMaterial(hitMaterialElectric);
		}
		else
		{
			ApplyMaterial(hitMaterial);
		}
	}

	public override void ApplyMaterial(Material mat)
	{
		currentMaterial = mat;
		for (int i = 0; i < renderers.Count; i++)
		{
			if (renderers[i])
			{
				renderers[i].material = mat;
			}
		}
	}

	public override void ApplyFrozenMaterial()
	{
		if (frozenMaterial == null)
		{
			ApplyDefaultMaterial();
			Debug.Log(transform.name + " needs frozenMaterial!");
		}
		else
		{
			ApplyMaterial(frozenMaterial);
		}
	}

	public override void Start()
	{
		startTime = Time.time;
		startWave = AttackerSpawner.instance.currentWave;
		bool flag = true;
		// An inactive healthBar is treated as a prefab: a pooled copy is made, disabled and left
		// unrefreshed. An active one is used as it stands and refreshed.
		if (!healthBar.gameObject.active)
		{
			healthBarInstance = Recycling.Instantiate(healthBar, transform.position, Quaternion.identity) as HealthBar;
			flag = false;
			healthBarInstance.enabled = false;
		}
		else
		{
			healthBarInstance = healthBar;
		}
		healthBarInstance.SetSpecial(false);
		healthBarInstance.max = (float)health;
		healthBarInstance.current = (float)health;
		healthBarInstance.owner = transform;
		healthBarInstance.offset = healthBarOffset;
		if (flag)
		{
			healthBarInstance.refresh();
		}
	}

	public override double normalizedHP()
	{
		Movement movement = (Movement)GetComponent(typeof(Movement));
		// For example, health 10 with maxSpeed 4 gives 20; without a Movement the raw health is
		// returned.
		return movement ? (health * movement.maxSpeed / 2) : health;
	}

	public override void SetAsForceTarget(bool val)
	{
		if (healthBarInstance)
		{
			healthBarInstance.SetSpecial(val);
		}
	}
}
