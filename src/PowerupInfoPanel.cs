/*
 * Shows the icon, header, description and prices for one powerup type and buys 1, 3 or 5 of it
 * with credits. Awake hooks the buttons and hides the panel, Show fills the panel for a type and
 * stops time, and Hide deactivates it and restarts time. A buy with enough credits adds the
 * powerups, spends the credits, refreshes the powerup buttons and logs an event. Otherwise the
 * panel closes and the get-more prefab is spawned.
 */
using UnityEngine;
using System.Collections;

public class PowerupInfoPanel : MonoBehaviour {
	public SpriteText Header;
	public SpriteText Description;
	public SpriteText PlayerBallance;
	public SpriteText BuyCost;
	
	public UIButton BackButton;
	public UIButton BuyButton1;
	public UIButton BuyButton3;
	public UIButton BuyButton5;
	public UIButton GetMoreButton;
	public UIButton3D GetMoreButton3d;
	
	public UIPanel GetMorePrefab;
	
	private EPowerupType m_CurrentPowerup;
	public Transform[] IconsList;
	public int PowerupCost = 3;
	
	/// <summary>
	/// Activates only the icon whose object name equals the given name, so icons must be named
	/// after EPowerupType members.
	/// </summary>
	private void EnableIcon(string name) {
		foreach(Transform icon in IconsList) {
			icon.gameObject.SetActiveRecursively(icon.name == name);
		}
	}
	
	/// <summary>
	/// The enabled state is recomputed only when a session exists; otherwise it stays as it was,
	/// and only the colours follow it. For example, 7 credits against a cost of 9 leave the button
	/// disabled and grey.
	/// </summary>
	private void SetCost(UIButton btn, int cost) {
		if (btn == null)
			return;
		
		if (SessionManagerInterface.singleton != null) {
			btn.controlIsEnabled = SessionManagerInterface.singleton.getCredits() >= cost;
		}
		
		btn.spriteText.Color = btn.controlIsEnabled ? Color.white : Color.gray;
		
		// Every child sprite except the one named Credit takes the label colour.
		foreach(PackedSprite s in btn.GetComponentsInChildren<PackedSprite>()) {
			if (s.name == "Credit")
				continue;
	
			s.Color = btn.spriteText.Color;
		}
		
		// Requires a child named CreditsCost on the button.
		var c = btn.transform.Find("CreditsCost").transform.GetComponent<SpriteText>();
		if (c != null) {
			c.Text = cost.ToString();
		}
	}
	
	private void Awake() {
		if (BuyButton1 != null) {
			BuyButton1.AddInputDelegate(OnBuy1);
		}
		
		if (BuyButton3 != null) {
			BuyButton3.AddInputDelegate(OnBuy3);
		}
		
		if (BuyButton5 != null) {
			BuyButton5.AddInputDelegate(OnBuy5);
		}
		
		// BackButton is the one button that must be assigned.
		BackButton.AddInputDelegate(OnBack);
		
		if (GetMoreButton != null) {
			GetMoreButton.AddInputDelegate(OnGetMore);
		}
		
		if (GetMoreButton3d != null) {
			GetMoreButton3d.AddInputDelegate(OnGetMore);
		}
		
		// The panel starts hidden, which also calls StartTimeWithSlomo when the time interface
		// exists.
		Hide();
	}
	
	/// <summary>
	/// In game the panel is simply activated. From the menu it slides in through UIPanel and
	/// reports BringInForward. Either way time stops until Hide. Affordability is set from the
	/// credits held when it shows. With PowerupCost 3 the buttons cost 3, 9 and 15.
	/// </summary>
	public void Show(EPowerupType powerup_type, bool ingame) {
		SetCost(BuyButton1, PowerupCost * 1);
		SetCost(BuyButton3, PowerupCost * 3);
		SetCost(BuyButton5, PowerupCost * 5);
		
		if (ingame) {
			gameObject.SetActiveRecursively(true);
		} else {
			gameObject.GetComponent<UIPanel>().BringIn();
		}
		
		if (GuiTimeControlInterface.InterfaceInstance != null) {
			GuiTimeControlInterface.InterfaceInstance.StopTime();
		}
		
		if (!ingame) {
			gameObject.SendMessage("OnPanelAction", UIPanelManager.SHOW_MODE.BringInForward, SendMessageOptions.DontRequireReceiver);
		}
		
		m_CurrentPowerup = powerup_type;
		EnableIcon(powerup_type.ToString());
		
		if (PlayerBallance != null) {
			if (SessionManagerInterface.singleton != null) {
				PlayerBallance.Text = SessionManagerInterface.singleton.getCredits().ToString();
			} else {
				PlayerBallance.Text = "null";
			}
		}
		
		// Header and description keep the <missing> text for any type absent from the switch;
		// Heroism shows the header BOOST after upper-casing.
		string header = "<missing>";
		string descr = "<missing>";
		
		switch(powerup_type) {
		case EPowerupType.Electrocute:
			header = "Electrocute";
			descr = "A powerful electric discharge that strikes all the zombies within its range.";
			break;
		case EPowerupType.Freeze:
			header = "Freeze";
			descr = "A block of ice immobilising a zombie for some time and slowing his buddies down.";
			break;
		case EPowerupType.Heroism:
			header = "Boost";
			descr = "A powerful boost increasing the effectiveness of all Towers.";
			break;
		case EPowerupType.SlowAll:
			header = "Slow";
			descr = "Temporarily slows down all zombies on the map.";
			break;
		case EPowerupType.Teleport:
			header = "Teleport";
			descr = "Three zombies furthest along the path will be teleported backwards.";
			break;
		}
		
		Header.Text = header.ToUpper();
		Description.Text = descr;
	}
	
	public void Hide() {
		gameObject.SetActiveRecursively(false);
		
		if (GuiTimeControlInterface.InterfaceInstance != null) {
			GuiTimeControlInterface.InterfaceInstance.StartTimeWithSlomo();
		}
	}
	
	private void OnBack(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) {
			Hide();
		}
	}
	
	private void OnBuy1(ref POINTER_INFO ptr) {
		OnBuy(ref ptr, 1);
	}
	
	private void OnBuy3(ref POINTER_INFO ptr) {
		OnBuy(ref ptr, 3);
	}
	
	private void OnBuy5(ref POINTER_INFO ptr) {
		OnBuy(ref ptr, 5);
	}
	
	/// <summary>
	/// qty is 1, 3 or 5 from the three handlers, and the price is PowerupCost times qty. With
	/// PowerupCost 3 and qty 5, 15 credits are needed; a balance of 14 closes the panel and opens
	/// the get-more prefab.
	/// </summary>
	private void OnBuy(ref POINTER_INFO ptr, int qty) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) {
			// With no session, a fixed fallback balance is used, and no credits are spent and no
			// event is logged.
			int money = SessionManagerInterface.singleton != null ? SessionManagerInterface.singleton.getCredits() : 1337;
			if (money >= (PowerupCost * qty)) {
				
				GuiPowerupsManager.Instance.PlayPickupSound();
				GuiPowerupsManager.Instance.CollectPowerup(m_CurrentPowerup, qty, true);
				
				if (SessionManagerInterface.singleton != null) {
					SessionManagerInterface.singleton.spendCredits(PowerupCost * qty);
				}
				
				// The menu refresh is preferred; the powerup manager updates itself only when no
				// menu exists.
				if (PowerupsMenu.Instance != null) {
					PowerupsMenu.Instance.UpdateButtons();
				} else {
					GuiPowerupsManager.Instance.UpdateState();
				}
				
				if (SessionManagerInterface.singleton != null) {
					// For example, buying Freeze logs purchaseFreeze with the current level and
					// the credits spent.
					string eventName = "purchase" + m_CurrentPowerup.ToString();
	
					System.Collections.Hashtable t = new System.Collections.Hashtable();
					t.Add ("level", SessionManagerInterface.singleton.GetCurrentLevel());
					t.Add ("starsSpent", PowerupCost * qty);
					
					FlurryProxy.LogEvent(eventName, t);
				}
				
				Hide();
			} else {
				GetMore();
			}
		}
	}
	
	private void UsePowerup() {
		GuiPowerupsManager.Instance.UsePowerup(m_CurrentPowerup);
	}
	
	private void OnGetMore(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) {
			GetMore();
		}
	}
	
	/// <summary>
	/// Hides first, so time restarts before the get-more prefab appears.
	/// </summary>
	private void GetMore() {
		Hide();
		
		Instantiate(GetMorePrefab);
	}
}
