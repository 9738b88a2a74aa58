/*
 * Currency counter widget. It shows the session's credits and keeps them current through a credits
 * listener, registered in Start and removed in OnDestroy; a tap opens a star purchase dialog. A
 * static cache holds the StarsDialog found on the CreditsInfo object and is shared by every
 * counter until one is destroyed.
 */
using UnityEngine;
using System;

public class VirtualCurrencyControl : MonoBehaviour {
	public SpriteText txt;
	public StarsDialog starsDialogPrefab;
	
	[NonSerialized]
	private static StarsDialog panel;
	
	public static StarsDialog GetPanel() {
		if (panel != null)
			return panel;
		var tgt = GameObject.Find("CreditsInfo");
		// A failed search returns null without caching, so the next call searches again.
		if (tgt == null)
			return null;
		panel = tgt.transform.GetComponent(typeof(StarsDialog)) as StarsDialog;
		return panel;
	}
	
	public virtual void Awake() {
		// Without an assigned text, a child named CurrencyCounter must exist or this throws.
		if (txt == null)
			txt = this.transform.Find("CurrencyCounter").transform.GetComponent<SpriteText>();

		if (!GetPanel())
			return;
		// The found dialog starts inactive at z -20 until Show brings it in.
		panel.gameObject.SetActiveRecursively(false);
		panel.transform.position = new Vector3(0, 0, -20);
	}
	
	public virtual void OnDestroy() {
		panel = null;
		if (SessionManager.instance)
			SessionManager.instance.RemoveCreditsListener(this.OnCreditsChange);
	}

	public virtual void Start() {
		if (SessionManager.instance)
			SessionManager.instance.AddCreditsListener(this.OnCreditsChange);
	}

	public virtual void OnEnable() {
		// Shows the current balance on each enable; after that the listener keeps it current.
		if (SessionManager.instance)
			txt.Text = SessionManager.instance.Credits.ToString();
	}

	public virtual void OnCreditsChange(int amount) {               
		txt.Text = amount.ToString();
	}

	public virtual void OnTap() {
		
		// A prefab takes precedence: each tap creates a new dialog copy with its BlackCover
		// renderer switched on, and the cached panel is shown only when there is no prefab.
		if (starsDialogPrefab != null) {
			var dlg = GameObject.Instantiate(starsDialogPrefab) as StarsDialog;

			var cover = dlg.transform.Find("BlackCover");
			if (cover != null) {
				cover.renderer.enabled = true;
			}
		} else if (panel != null)
			panel.Show();
	}
}
