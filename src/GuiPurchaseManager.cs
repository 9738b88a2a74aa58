/*
 * Runs a single purchase dialog that trades credits for coins, hearts or a level skip. Awake
 * instantiates the dialog prefab, finds its labels and buttons, wires the button handlers and
 * hides it. Show records the mode, pauses time, and fills the header, the cost and the balance
 * before activating the dialog. A tap on Buy applies that mode's purchase and calls Hide, which
 * restarts time. BuyCredits and BuyTurrets pause time and return without filling or activating the
 * dialog.
 */
using UnityEngine;

public class GuiPurchaseManager : MonoBehaviour
{
    #region STATIC CLASS ACCESS
    /// <summary>
    /// Set in Awake and reset to null in OnDestroy, so it is null while no instance is alive.
    /// </summary>
    public static GuiPurchaseManager Instance = null;
    #endregion
	
	public Transform PurchaseDialogPrefab;
		
	private Transform m_PurchaseDialog;
	private SpriteText m_BallanceLabel;
	private SpriteText m_CostLabel;
	private SpriteText m_Header;	
	private UIButton m_BuyBtn;
	private UIButton m_CancelBtn;
	private UIButton m_GetMoreBtn;
	
	/// <summary>
	/// Starts as _NONE_, the enum's first value, so the Hide call at the end of Awake does not
	/// restart time that was never stopped.
	/// </summary>
	private EMode m_CurrentMode;
	
	public int CoinsCost = 1;
	public int CoinsAmount = 10;
	
	public int HeartsCost = 3;
	public int HeartAmount = 3;
	
	public int SkipLevelCost = 15;
	
	
	public enum EMode
	{
		_NONE_,
		BuyCoins,
		BuyHearts,
		BuySkipLevel,
        BuyCredits,        
        BuyTurrets
	}
	
	void Awake() 
	{
        Instance = this;

        m_PurchaseDialog = Instantiate(PurchaseDialogPrefab) as Transform;
        m_BallanceLabel = m_PurchaseDialog.Find("CreditsLabel").transform.GetComponent<SpriteText>();
        m_CostLabel = m_PurchaseDialog.Find("CostLabel").transform.GetComponent<SpriteText>();
        m_Header = m_PurchaseDialog.Find("Header").transform.GetComponent<SpriteText>();

		m_BuyBtn = m_PurchaseDialog.Find("BuyBtn").transform.GetComponent<UIButton>();
		m_CancelBtn = m_PurchaseDialog.Find("CancelBtn").transform.GetComponent<UIButton>();
		m_GetMoreBtn = m_PurchaseDialog.Find("GetMoreBtn").transform.GetComponent<UIButton>();
		
		m_BuyBtn.AddInputDelegate(OnBuy);
		m_CancelBtn.AddInputDelegate(OnCancel);
		m_GetMoreBtn.AddInputDelegate(OnGetMore);
		Hide();
	}

    void OnDestroy() {
        Instance = null;
    }
	
	private int CreditsBallance
	{
		// The balance is read from the session manager on each access, so Show reads it once for
		// the colour test and again for the label.
		get { return SessionManagerInterface.singleton.getCredits();}
	}
	
	private void SpendCredits(int amount)
	{
		SessionManagerInterface.singleton.spendCredits(amount);
	}
	
	public void Show(EMode mode)
	{
		m_CurrentMode =  mode;
		GuiTimeControlInterface.InterfaceInstance.StopTime();
		
		if (mode == EMode.BuyCredits)
		{
            return;
        }
        
        if (mode == EMode.BuyTurrets)
		{
            return;
        }
		

		string headerText = string.Empty;
		int cost = 0;
		switch(mode)
		{
		case (EMode.BuyCoins):
			headerText = "Buy  " + Color.yellow +  CoinsAmount + " Coins";     
			cost = CoinsCost;   
			break;
		case (EMode.BuyHearts):
			headerText = "Buy  " + Color.yellow +  HeartAmount + " Hearts";     
			cost = HeartsCost;  
			break;
		case (EMode.BuySkipLevel):
			headerText = Color.yellow + "Skip Level";     
			cost = SkipLevelCost;  
			break;			
		default: 
			break;
		}
		
		m_Header.Text = headerText;
		string costText = cost.ToString();
		
		// With SkipLevelCost 15 and a balance of 12, the cost text gets a red prefix, but with a
		// balance of 15 it stays plain.
		if (cost > CreditsBallance)
		{
			costText = Color.red + costText;
		}
		
		m_CostLabel.Text = costText;
		m_BallanceLabel.Text = CreditsBallance.ToString();
		m_PurchaseDialog.gameObject.SetActiveRecursively(true);
	}
	
	public void Hide()
	{
		m_PurchaseDialog.gameObject.SetActiveRecursively(false);
		// m_CurrentMode is not reset here, so after the first Show every later Hide also calls
		// StartTime.
		if (m_CurrentMode != EMode._NONE_)
		{
			GuiTimeControlInterface.InterfaceInstance.StartTime();
		}
	}
		
	private void OnBuy(ref POINTER_INFO ptr)
	{
		// Only a tap acts, and any other pointer event reaching this handler is ignored.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) 
		{
			// A mode with no case here, such as _NONE_, buys nothing and only hides the dialog.
			switch(m_CurrentMode)
			{
				case (EMode.BuyCoins): 
				{
					PlayerInterface.Instance.addMoney(CoinsAmount); 
					SpendCredits(CoinsCost); 
					break;
				}
				
				case (EMode.BuyHearts): 
				{
					PlayerInterface.Instance.addHealth(HeartAmount); 
					SpendCredits(HeartsCost); 
					break;
				}
				
				case (EMode.BuySkipLevel): 
				{
					// For a level skip the credits are spent first, the level is marked as bought,
					// and then the game is ended.
					SpendCredits(SkipLevelCost); 
					PlayerInterface.Instance.levelWasBought();
					GameControlInterface.singleton.GameFinished();
					break;
				}
			}
			
			Hide();
		}
	}
	
	private void OnCancel(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) 
		{
			Hide();
		}
	}
	
	private void OnGetMore(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) 
		{
		}
	}
}
