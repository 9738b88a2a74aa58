/*
 * Star purchase dialog. It fills one button per priced store product and routes each button to a
 * buy index, which is sent as a message to the same object. When it closes after a successful
 * purchase, it offers a cloud-sync hint. Awake saves the designer's prompt text so Show can
 * restore it on each opening, and both OnEnable and Show rebuild the buttons from the session's
 * product list.
 */
using UnityEngine;

public class StarsDialog : MonoBehaviour {
	public bool hideOnApplicationPause;
	public UIPanel cloudHint;
	public GameObject[] hideWhenBuying;
	public string buyingPrompt;
	public string icloudPrompt = "Consider turning your iCloud option on, so your content will be safely stored and wirelessly pushed to all your devices. Do you want to turn iCloud on? (recommended)";
	public string purchaseComplete;
	public UIButton[] buttons;
	
	private string starsPrompt;
	private bool isBuying;
	private bool purchaseSucceeded;	

	public virtual UIPanel GetCloudHint() {
		// A panel marked destroyOnDismiss is copied for each use, so the referenced panel itself
		// is never the one shown.
		if (cloudHint.destroyOnDismiss)
			return Instantiate(cloudHint) as UIPanel;
		else
			return cloudHint;
	}

	public virtual void Show() {
		Vector3 pos = transform.position;
		int depth = 0;
		// Only y is reset, to 0; x and z keep their current values.
		pos.y = depth;
		transform.position = pos; 
		transform.Find("Text").GetComponent<SpriteText>().Text = starsPrompt;
		gameObject.SetActiveRecursively(true);
		this.GetComponent<UIPanel>().BringIn();
		UpdateButtons();
	}
	
	public virtual void OnEnable() {
		purchaseSucceeded = false;
		UpdateButtons();
	}
	
	public virtual void OnDisable() {
		// The hint needs a successful purchase during this opening, an assigned hint, and cloud
		// storage that is usable but switched off.
		if (purchaseSucceeded && cloudHint && CloudProxy.CanBeUsed() && !CloudProxy.IsEnabled()) {
			UIPanel hint = GetCloudHint();
			hint.transform.Find("Text").GetComponent<SpriteText>().Text = icloudPrompt;
			hint.BringIn();
		}
		
	}
	public virtual void Awake() {
		starsPrompt = transform.Find("Text").GetComponent<SpriteText>().Text;
	}
	
	public virtual void OnApplicationPause(bool pause) {
		// Pausing hides the dialog only when configured to and no purchase is in progress;
		// resuming changes nothing.
		if (hideOnApplicationPause && !isBuying) {
			if (pause)
				GetComponent<UIPanel>().Dismiss();	
		}

	}
	
	//-------------------------
	public virtual void UpdateButtons() {
		for (var i = 0; i < buttons.Length; i++) {
			var item = buttons[i].gameObject;
			// A button shows only with a session, a product at the same index and a known price;
			// e.g. with two priced products, buttons 0 and 1 show and button 2 hides.
			item.SetActiveRecursively(SessionManager.instance != null && i < SessionManager.instance.products.Length && SessionManager.instance.products[i].price != null);
			if (!buttons[i].gameObject.active) continue;
			InitButton(buttons[i], SessionManager.instance.products[i]);		
		}
		// buttons must hold at least one entry; the store prompt shows when even the first product
		// is unavailable and the dialog itself is active.
		transform.Find("AppStorePrompt").gameObject.active = !buttons[0].gameObject.active && this.gameObject.active;
	}
	public virtual void InitButton(UIButton btn, SessionManager.Product product) {
		btn.Text = product.Stars.ToString();
		if (product.price != null)
			btn.transform.Find("price_text").GetComponent<SpriteText>().Text = product.price.Trim();
		else
			btn.transform.Find("price_text").GetComponent<SpriteText>().Text = string.Empty;
		btn.scriptWithMethodToInvoke = this;
		// Click routing depends on button names: a button named BuyBtn2 calls OnBuyBtn2, which
		// buys index 1.
		btn.methodToInvoke = "On"+btn.name;
	}

	//--------------------------
	public virtual void OnBuyBtn1() {	BuyCredits(0);	
	}
	
	public virtual void OnBuyBtn2() {	BuyCredits(1);		
	}
	
	public virtual void OnBuyBtn3() {	BuyCredits(2);		
	}
	
	public virtual void BuyCredits(int idx) {	
		// The purchase itself is handled by whichever component on this object receives
		// BuyStarsAndroid.
		gameObject.SendMessage("BuyStarsAndroid", idx);
	}
	
}
