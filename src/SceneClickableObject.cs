/*
 * Counts taps on this object after it joins the clickable-objects manager in Start. A tap below
 * TapCount plays the tap animation and then the idle one, with its sound and money. The tap that
 * reaches TapCount, and every later one, plays the final animation, sound and money, and may
 * destroy the object.
 */
using UnityEngine;
using System.Collections;

public class SceneClickableObject : MonoBehaviour {
	private int m_TapCount = 0;

	public int TapCount = 3;
	public AnimationClip TapAnimation;
	public AnimationClip FinalAnimation;
	public AnimationClip IdleAnimation;
	public bool DestroyImmediatly;
	public AudioClip TapSound;
	public AudioClip FinalSound;
	public int TapMoneyCount;
	public int FinalMoneyCount = 10;
	
	private IEnumerator Start() {
		if (ClickableSceneObjectsManager.Instance != null) {
			ClickableSceneObjectsManager.Instance.Register(this);
		}
		
		if (animation != null) {
			animation.Stop();
			// A random delay of 0 to 3 s before the default animation starts, so several copies do
			// not animate in step.
			yield return new WaitForSeconds(Random.Range(0f, 3f));
			animation.Play();
		}
	}
	
	private void OnDestroy() {
		if (ClickableSceneObjectsManager.Instance != null) {
			ClickableSceneObjectsManager.Instance.Unregister(this);
		}
	}
	
	public bool TappedOff {
		get {
			return m_TapCount >= TapCount;
		}
	}
	
	private void DestroyMe() {
		// FireOnKill reaches any receiver on this object before it is destroyed; no receiver is
		// required.
		SendMessage("FireOnKill", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
	
	public void OnTap() {
		m_TapCount++;
		
		// With TapCount 3, taps one and two each give TapMoneyCount, and tap three gives
		// FinalMoneyCount.
		if (m_TapCount >= TapCount) {
			if (FinalAnimation != null) {
				animation.Stop();
				animation.Play(FinalAnimation.name);
			}
			
			if (FinalSound != null) {
				AudioManager.PlayClipAtPoint(FinalSound, transform.position);
			}
			
			if (FinalMoneyCount != 0) {
				PlayerInterface.Instance.addMoney(FinalMoneyCount);
				GuiTowerSelection.Instance.DisplayFloatingText(transform.position, FinalMoneyCount);
			}
			
			if (DestroyImmediatly) {
				DestroyMe();
			}
		} else {			
			if (TapAnimation != null) {
				animation.Stop();
				animation.Play(TapAnimation.name);
				// IdleAnimation must be assigned whenever TapAnimation is.
				animation.PlayQueued(IdleAnimation.name);
			}
			
			if (TapSound != null) {
				AudioManager.PlayClipAtPoint(TapSound, transform.position);
			}
			
			if (TapMoneyCount != 0) {
				PlayerInterface.Instance.addMoney(TapMoneyCount);
				GuiTowerSelection.Instance.DisplayFloatingText(transform.position, TapMoneyCount);
			}
		}
	}
}
