/*
 * Hides every child PackedSprite by zeroing its alpha on enable, then blinks until the first tap.
 * That tap plays the show animation and stores a PlayerPrefs flag, so later enables skip the
 * blink.
 */
using UnityEngine;

public class CampaignTutorialGroup : MonoBehaviour {
	public AnimationClip ShowAnim;
	public AnimationClip BlinkAnim;
	
	private void OnEnable() {
		animation.Stop();
		PackedSprite[] chld = transform.GetComponentsInChildren<PackedSprite>();
		
		foreach(PackedSprite s in chld) {
			var c = s.Color;
			c.a = 0;
			s.SetColor(c);
		}
		
		int tutorial = PlayerPrefs.GetInt("CampaignTutorialGroup");
		if (tutorial == 0) {
			animation.Play(BlinkAnim.name);
		}
	}
	
	public void OnTap() {
		animation.Play(ShowAnim.name);
		PlayerPrefs.SetInt("CampaignTutorialGroup", 1);
	}
}
