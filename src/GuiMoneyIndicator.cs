/*
 * Keeps the HUD's money, health and credits labels in step with the player by polling change flags
 * on PlayerInterface every frame, redrawing only the values whose flag is set and then clearing
 * that flag. Start must run first, since it finds the three labels and the two icon animations
 * under "MoneyIndicator/Group" that Update writes to. Low money or low health makes the matching
 * icon animation loop until the value recovers.
 */
using UnityEngine;

public class GuiMoneyIndicator : MonoBehaviour {
	public int healthAlert = 1;
	public int moneyAlert = 40;
	
	private SpriteText  m_HealthLabel;
	private Animation   healthIcon;
	private SpriteText  m_MoneyLabel;
	private SpriteText  m_CreditsLabel;
	private Animation  moneyPlus;


	// Use this for initialization
	void Start ()  {
		GameObject container = null;
		container = transform.Find("MoneyIndicator/Group").gameObject;
		m_HealthLabel = container.transform.Find ("HealthLabel").GetComponent(typeof(SpriteText)) as SpriteText;
		m_MoneyLabel = container.transform.Find ("MoneyLabel").GetComponent(typeof(SpriteText)) as SpriteText;
		m_CreditsLabel = container.transform.Find ("CreditsLabel").GetComponent(typeof(SpriteText)) as SpriteText;
		healthIcon =   container.transform.Find ("HealthIcon").animation;
		moneyPlus  =   container.transform.Find ("Coins_PlusIcon").animation;
	}
	
	// Update is called once per frame
	void Update ()  {
		if (PlayerInterface.Instance.MoneyChanged2) 
		{
			int money = PlayerInterface.Instance.getMoney();
	        m_MoneyLabel.Text = money.ToString();
			// Clearing the flag after the redraw means the label is rebuilt only when other code
			// sets the flag again, not every frame.
			PlayerInterface.Instance.MoneyChanged2 = false;
	        if (moneyPlus != null)
	        {
		        // With moneyAlert 40, money 39 makes the plus icon loop and starts it if idle,
		        // while money 40 switches it to play once.
		        if (money<moneyAlert) {
					moneyPlus.wrapMode=WrapMode.Loop;
		  			if (!moneyPlus.isPlaying) {
		  				moneyPlus.Play();
					}
		        } else {
					moneyPlus.wrapMode=WrapMode.Once;
		        }
			}
	    }
		if (PlayerInterface.Instance.HealthChanged)
		{ 
	        m_HealthLabel.Text = PlayerInterface.Instance.getHealth().ToString();
			PlayerInterface.Instance.HealthChanged = false;
			if (healthIcon) {
				// Unlike the money icon, the health icon is started on every health change,
				// whatever the new value.
				if (!healthIcon.isPlaying) {
					healthIcon.Play();
				}
		        // With healthAlert 1, health 1 or 0 loops the icon and health 2 plays it once.
		        if ( PlayerInterface.Instance.getHealth() <=healthAlert ) {
					healthIcon.wrapMode=WrapMode.Loop;
		        } else {
					healthIcon.wrapMode=WrapMode.Once;
		        }
			}
		}
		// Check for triggering changing
		if (PlayerInterface.Instance.CreditsChanged)
		{
			// Set New Credits amount
			if (SessionManagerInterface.singleton != null)
			{
				m_CreditsLabel.Text = SessionManagerInterface.singleton.getCredits().ToString();
			}
			else
			{
				// Shows the literal text "null" when no session manager exists.
				m_CreditsLabel.Text = "null";
			}
			
			// Reset Credits Trigger
			PlayerInterface.Instance.CreditsChanged = false;
		}
	}
}
