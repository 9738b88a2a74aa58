/*
 * Pickup that arcs to a landing spot when enabled, spins and slides each frame on the real-time
 * clock, blinks during the last quarter of its lifetime, and pays out cash with on-screen feedback
 * when picked up. OnEnable chooses the target and sets the velocity and the timeout.
 * PositionUpdate, called from Update, applies that velocity and gravity until the model touches
 * the ground, then turns the collider back on. Removal goes through Destroy(float), which hands
 * off to the Recycling component when there is one.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(Collider))]
public class Collectable : MonoBehaviour
{
	public GameObject collectFX = null;

	public PackedSprite sprite = null;

	public Recycling floatingText = null;

	public float timeOut = 10f;

	private float disappearTime = 0f;

	private Vector3 baseScale = default(Vector3);

	[NonSerialized]
	private static Collectable selected = null;

	private Recycling recycling = null;

	private Vector3 lastPos = default(Vector3);

	public AudioClip cashCollectionSfx = null;

	public int cashAmount = 0;

	public AudioClip zombieDropSound = null;

	public AudioClip multipleDropSound = null;

	/// <summary>
	/// When this is greater than 1 and multipleDropSound is set, playProperPickupSound plays that
	/// clip instead of zombieDropSound.
	/// </summary>
	public int soundStackCount = 0;

	public float dropTime = 0.5f;

	/// <summary>
	/// Radius of the random horizontal scatter around the spawn point in OnEnable.
	/// </summary>
	public float range = 3f;

	/// <summary>
	/// Degrees per second that the Group child spins; zero or less makes PositionUpdate remove the
	/// pickup on its first moving frame.
	/// </summary>
	public float rotationSpeed = 360f;

	public float rotationAcceleration = 0f;

	/// <summary>
	/// Layers that OnEnable tries to keep the landing spot clear of during its first attempts.
	/// </summary>
	public LayerMask avoidLayer = default(LayerMask);

	/// <summary>
	/// Set in OnEnable, changed by gravity while in flight and zeroed on landing; a zero velocity
	/// also stops gravity from being added.
	/// </summary>
	private Vector3 velocity = default(Vector3);

	private Transform InnerGroup = null;

	private Renderer InnerRenderer = null;

	public Transform ShadowGroup = null;

	public virtual void playProperPickupSound()
	{
		if (soundStackCount > 1 && multipleDropSound != null) AudioManager.PlayClipAtPoint(multipleDropSound, transform.position);
		else if (zombieDropSound != null) AudioManager.PlayClipAtPoint(zombieDropSound, transform.position);
	}

	public virtual void OnDroppedFromZombie()
	{
		if (zombieDropSound != null)
		{
			AudioManager.PlayClipAtPoint(zombieDropSound, transform.position);
		}
	}

	public virtual void Update()
	{
		PositionUpdate();
	}

	public virtual void Awake()
	{
		// Awake requires a child named Group that holds the visible model; without it the object
		// is destroyed.
		InnerGroup = transform.Find("Group");
		if (InnerGroup == null)
		{
			Debug.LogWarning("Collectable " + name + " doesn\'t contain Group");
			Destroy(gameObject);
		}
		else
		{
			InnerRenderer = InnerGroup.renderer;
			recycling = (Recycling)GetComponent(typeof(Recycling));
		}
	}

	public virtual void OnEnable()
	{
		float yOffset = 1f;
		// Lifts the object so the bottom of the model's bounds sits at height 1 before the drop
		// starts.
		if (!(InnerRenderer.bounds.min.y >= yOffset))
		{
			Vector3 lifted = transform.position;
			lifted.y = transform.position.y - (InnerRenderer.bounds.min.y - yOffset);
			transform.position = lifted;
		}
		Vector3 candidate = default(Vector3);
		if (!Grid.instance) return;
		// The collider stays off during the flight, so the pickup can't be collected until
		// PositionUpdate lands it.
		collider.enabled = false;
		Rect gridBounds = Grid.instance.getBoundingRect();
		// Shrinks the grid rectangle by 3 units on every side so landing spots stay away from the
		// edges.
		gridBounds = new RectOffset(3, 3, 3, 3).Remove(gridBounds);
		float spread = range;
		for (int i = 0; i < 15; i++)
		{
			Vector2 offset = UnityEngine.Random.insideUnitCircle * spread;
			candidate = transform.position + new Vector3(offset.x, -InnerRenderer.bounds.min.y, offset.y);
			candidate.x = Mathf.Clamp(candidate.x, gridBounds.x, gridBounds.xMax);
			candidate.z = Mathf.Clamp(candidate.z, gridBounds.y, gridBounds.yMax);
			// The first five tries (i = 0 to 4) also need no avoidLayer collider within a sphere
			// twice the model's half-width. From the sixth try on, any spot inside the shrunken
			// grid is accepted, and the spread grows by 0.4 once at i = 5. If no try is accepted,
			// the last candidate is still used.
			if (i >= 5 || !Physics.CheckSphere(candidate, InnerRenderer.bounds.extents.x * 2, avoidLayer.value))
			{
				if (gridBounds.Contains(new Vector2(candidate.x, candidate.z)))
				{
					break;
				}
			}
			if (i == 5)
			{
				spread += 0.4f;
			}
		}
		// The horizontal velocity covers the distance to the target in dropTime. The vertical term
		// solves y0 + vy*t + g*t*t/2 = 0 for t = dropTime. With y0 = 2, dropTime 0.5 and gravity
		// -9.81, vy = -4 + 2.4525 = -1.5475.
		velocity = (candidate - transform.position) / dropTime;
		velocity.y = -transform.position.y / dropTime - Physics.gravity.y * dropTime / 2;
		StartCoroutine(BlinkBeforeTimeout());
		// Starts the lifetime countdown; the blink coroutine keeps running until the object goes
		// away.
		Destroy(timeOut);
	}

	public virtual void Destroy(float t)
	{
		if (recycling != null)
		{
			recycling.Destroy(t);
		}
		else
		{
			UnityEngine.Object.Destroy(gameObject, t);
		}
	}

	public virtual void PositionUpdate()
	{
		// Skips frames in which the real-time clock did not advance.
		if (RealTimeKeeper.realTimeDelta == 0f) return;
		if (rotationSpeed <= 0f)
		{
			Destroy(0f);
		}
		Vector3 angles = InnerGroup.eulerAngles;
		angles.y = InnerGroup.eulerAngles.y + rotationSpeed * RealTimeKeeper.realTimeDelta;
		InnerGroup.eulerAngles = angles;
		this.transform.position = this.transform.position + velocity * RealTimeKeeper.realTimeDelta;
		// Once the model's bottom dips below ground, the object is set 0.03 above it, motion stops
		// and the collider turns on so the pickup can be collected.
		if (!(InnerRenderer.bounds.min.y >= 0f))
		{
			Vector3 grounded = transform.position;
			grounded.y = transform.position.y - (InnerRenderer.bounds.min.y - 0.03f);
			this.transform.position = grounded;
			this.velocity = Vector3.zero;
			this.collider.enabled = true;
		}
		if (ShadowGroup != null)
		{
			Vector3 lp = ShadowGroup.position;
			if (velocity != Vector3.zero)
			{
				// Gravity is added only while the pickup is moving. The shadow shrinks with
				// height: at y = 3.5 its scale is 0.5 + 0.01 = 0.51, and it bottoms out at 0.01
				// from y = 7 up.
				velocity += Physics.gravity * RealTimeKeeper.realTimeDelta;
				float val = Mathf.Clamp01(1f - this.transform.position.y / 7f) + 0.01f;
				ShadowGroup.localScale = Vector3.one * val;
			}
			// The shadow stays pinned just above ground, whatever the pickup's height.
			lp.y = 0.02f;
			ShadowGroup.position = lp;
		}
		else if (velocity != Vector3.zero)
		{
			velocity += Physics.gravity * RealTimeKeeper.realTimeDelta;
		}
	}

	public virtual void OnPickup()
	{
		PickedUp();
		Destroy(0f);
	}

	public virtual float getProbabilityBoost()
	{
		return 1f;
	}

	public virtual void PickedUp()
	{
		if (cashAmount > 0 && Player.instance != null)
		{
			Player.instance.addMoney(cashAmount);
		}
		// Maps the pickup's world position through the main camera's screen space into the GUI
		// camera's world space, so the feedback appears over the spot where it was collected.
		Camera GuiPotCamera = ((GameObject)GameObject.FindWithTag("GuiCamera")).GetComponent(typeof(Camera)) as Camera;
		Vector3 pos = UnityEngine.Camera.main.WorldToScreenPoint(transform.position);
		pos = GuiPotCamera.ScreenToWorldPoint(pos);
		if (floatingText != null)
		{
			// Floating text is placed at a fixed height of -60 in GUI camera space; only the
			// mapped x and z are kept.
			pos.y = -60 ;
			Recycling floating = floatingText.Instantiate(pos, Quaternion.identity);
			if (floating != null)
			{
				SpriteText spriteText = (SpriteText)floating.GetComponentInChildren(typeof(SpriteText));
				if (spriteText != null)
				{
					spriteText.Text = GetSpriteText();
				}
				floating.animation.Play("FloatingTextFly");
			}
		}
		else
		{
			// Without floating text, the sprite prefab is spawned and parented to the GUI camera.
			PackedSprite obj = (PackedSprite)Instantiate(sprite, pos, GuiPotCamera.transform.rotation);
			((SpriteRoot)obj).renderCamera = UnityEngine.Camera.main;
			obj.transform.parent = GuiPotCamera.transform;
		}
		PlayRandomSound();
	}

	public virtual string GetSpriteText()
	{
		return "+" + cashAmount.ToString();
	}

	public virtual void PlayRandomSound()
	{
		// Picks a random clip from the RandomSfx component on collectFX; an empty clip list plays
		// nothing.
		if (collectFX == null) return;
		RandomSfx RS = collectFX.GetComponent(typeof(RandomSfx)) as RandomSfx;
		AudioClip[] clips = RS.clips;
		if (clips.Length == 0) return;
		AudioClip c = clips[UnityEngine.Random.Range(0, clips.Length)];
		AudioManager.PlayClipAtPoint(c, transform.position);
	}

	public virtual void Main()
	{
	}
	internal IEnumerator BlinkBeforeTimeout()
	{
		InnerRenderer.enabled = true;
		// The model is fully visible for three quarters of timeOut, then blinks off for 0.1 s and
		// on for 0.15 s until removed. With timeOut 10, blinking starts at 7.5 s and gives about
		// ten blinks.
		yield return new UnityEngine.WaitForSeconds(timeOut * 0.75f);
		for (; ; )
		{
			InnerRenderer.enabled = false;
			yield return new UnityEngine.WaitForSeconds(0.1f);
			InnerRenderer.enabled = true;
			yield return new UnityEngine.WaitForSeconds(0.15f);
		}
	}

}
