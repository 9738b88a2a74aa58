/*
 * Runs a purchase panel where the player spends session credits on hearts or coins during play.
 * Awake wires the buy, back and get-more buttons to their handlers and starts the panel hidden.
 * Show picks the offer table for the transaction type, fills each buy button from the matching
 * offer, and writes the balance, header and description. OnBuy reads the type that Show stored to
 * pick the same table, so Show must run before any buy press. A successful buy, a back press or a
 * get-more tap each ends in Hide.
 */
using UnityEngine;
using System.Collections;

public class IngameTransactionPanel : MonoBehaviour
{
    [System.Serializable]
    public class Offer
    {
        public int cost;
        public int quantity;
    }
    

    public SpriteText Header;
    public SpriteText Description;
    public SpriteText PlayerBallance;

    public UIButton BackButton;
    public UIButton[] BuyButtons;
    public UIButton GetMoreButton;
    public UIButton3D GetMoreButton3d;

    public enum ETransaction
    {
        BuyHearts,
        BuyCoins
    }
    /// <summary>
    /// Set by Show and read by OnBuy; before any Show it holds the first enum value, BuyHearts.
    /// </summary>
    ETransaction m_CurrentType;

    public Transform[] IconsList;
    /// <summary>
    /// Matches the exact object name, so passing "Coins" leaves only the icon named Coins active;
    /// if no name matches, every icon is hidden.
    /// </summary>
    void EnableIcon(string name)
    {
        foreach (Transform t in IconsList)
        {
            t.gameObject.SetActiveRecursively(t.name == name);
        }
    }

    public UIPanel GetMorePrefab;
    /// <summary>
    /// HearsCost serves BuyHearts and CoinsCost serves BuyCoins, with entry i always tied to
    /// BuyButtons[i].
    /// </summary>
    public Offer[] HearsCost;
    public Offer[] CoinsCost;
 
    /// <summary>
    /// Quantities under 100 show as "x5"; larger ones show the bare number. The button is only
    /// disabled when a session manager exists and credits are below the cost.
    /// </summary>
    void SetProperties(UIButton btn, int cost, int qty)
    {
        if (qty < 100)
        {
            btn.Text = "x" + qty.ToString();
        }
        else
        {
            btn.Text = qty.ToString();
        }
        // Without a session manager, controlIsEnabled keeps whatever value it already had, and the
        // grey tint below follows that value.
        if (SessionManagerInterface.singleton != null)
        {
            btn.controlIsEnabled = SessionManagerInterface.singleton.getCredits() >= cost;
        }

        Color disable = btn.controlIsEnabled ? Color.white : Color.gray;
        foreach (PackedSprite s in btn.GetComponentsInChildren<PackedSprite>())
        {
            // Sprites named Credit keep their colour when the button is greyed out.
            if (s.name == "Credit")
                continue;
            s.Color = disable;
        }
        btn.spriteText.Color = disable;
        SpriteText costlabel = btn.transform.Find("CreditsCost").transform.GetComponent<SpriteText>();
        if(costlabel != null)
            costlabel.Text = cost.ToString();
    }

    void Awake()
    {
        // Copies the index so each lambda keeps its own value rather than sharing the loop
        // variable.
        for (int i=0; i<BuyButtons.Length; i++)
        {
            int idx = i;
            BuyButtons[i].AddInputDelegate((ref POINTER_INFO ptr) => { OnBuy(ref ptr, idx); });
        }

        BackButton.AddInputDelegate(OnBack);
        if (GetMoreButton != null)
            GetMoreButton.AddInputDelegate(OnGetMore);
        if(GetMoreButton3d != null)
            GetMoreButton3d.AddInputDelegate(OnGetMore);
        // Hide also restarts time with slow motion when a time-control instance exists, even at
        // startup.
        Hide();
    }
    public float slomoAfterDialogDuration = 2;
    /// <summary>
    /// Stops game time while the panel is open; Hide restarts it with slow motion.
    /// </summary>
    public void Show(ETransaction transaction_type, bool ingame)
    {

        if (ingame)
        {
            gameObject.SetActiveRecursively(true);
        }
        else
        {
            // A menu show slides the panel in through its UIPanel instead of activating it
            // directly.
            gameObject.GetComponent<UIPanel>().BringIn();
        }

        GuiTimeControlInterface.InterfaceInstance.StopTime();

        if (!ingame)
        {
            // An in-game show activates the panel directly, so the BRINGIN notification is only
            // sent for a normal panel bring-in.
            gameObject.SendMessage("OnPanelAction", 
                UIPanelManager.SHOW_MODE.BRINGIN, 
                SendMessageOptions.DontRequireReceiver);
        }

        m_CurrentType = transaction_type;
        Offer[] source;
        if (m_CurrentType == ETransaction.BuyCoins)
        {
            source = CoinsCost;
            EnableIcon("Coins");
        }
        else
        {
            source = HearsCost;
            EnableIcon("Heart");
        }

        // Assumes CoinsCost and HearsCost each hold at least BuyButtons.Length offers; button i
        // maps to offer i.
        for (int i = 0; i < BuyButtons.Length; i++)
        {
            SetProperties(BuyButtons[i], source[i].cost, source[i].quantity);
        }

        if (PlayerBallance != null)
        {
            if (SessionManagerInterface.singleton != null)
            {
                PlayerBallance.Text = SessionManagerInterface.singleton.getCredits().ToString();
            }
            else
            {
                // Without a session manager the balance label shows the literal text null.
                PlayerBallance.Text = "null";
            }
        }

        // These placeholders stay only for a type the switch does not handle.
        string theHeader = "<missing>";
        string theDescr = "<missing>";
        switch (transaction_type)
        {
            case ETransaction.BuyHearts:
                theHeader = "Survivors";
                theDescr = "The number of survivors on the level.";
                break;
            case ETransaction.BuyCoins:
                theHeader = "Coins";
                theDescr = "Money needed to buy tower defenses.";
                break;
        }

        // The header is upper-cased, so BuyHearts shows SURVIVORS.
        Header.Text = theHeader.ToUpper();
        Description.Text = theDescr;


    }

    public void Hide()
    {
         
        gameObject.SetActiveRecursively(false);
        // Restarting time is skipped when no time-control instance exists.
        if (GuiTimeControlInterface.InterfaceInstance)
        {
            GuiTimeControlInterface.InterfaceInstance.StartTimeWithSlomo();
        }
    }

    void OnBack(ref POINTER_INFO ptr)
    {
        // Back accepts a tap or a release, while get-more reacts only to a tap.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            Hide();
        }
    }

    void OnBuy(ref POINTER_INFO ptr, int i)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            // Without a session manager, credits default to 1337 so purchases still go through.
            int hasThat = SessionManagerInterface.singleton != null ? SessionManagerInterface.singleton.getCredits() : 1337;
            Offer off;
            // Uses the same table Show used, so index i is the offer that button i displayed.
            if (m_CurrentType == ETransaction.BuyCoins)
            {
                off = CoinsCost[i];
            }
            else
            {
                off = HearsCost[i];
            }
            // With too few credits nothing happens and the panel stays open; for example, 40
            // credits against a cost of 50 fails this check.
            if (hasThat >= off.cost)
            {
                if (m_CurrentType == ETransaction.BuyCoins)
                {
                    // Grants the goods before spending credits; credits are only deducted when a
                    // session manager exists.
                    PlayerInterface.Instance.addMoney(off.quantity);
                }
                else
                {
                    PlayerInterface.Instance.addHealth(off.quantity);
                }
                GuiPowerupsManager.Instance.PlayPickupSound();
                if (SessionManagerInterface.singleton != null)
                {
                    SessionManagerInterface.singleton.spendCredits(off.cost);
                }
                if (PowerupsMenu.Instance != null)
                {
                    PowerupsMenu.Instance.UpdateButtons();
                }
                else
                {
                    GuiPowerupsManager.Instance.UpdateState();
                }

                // The event reports the level, or null without a session manager, and the credit
                // cost under starsSpent.
                string ev = m_CurrentType == ETransaction.BuyCoins ? "purchaseCoins" : "purchaseLives";
                Hashtable ht = new Hashtable();
                ht.Add("level", SessionManagerInterface.singleton != null ? SessionManagerInterface.singleton.GetCurrentLevel() : null);
                ht.Add("starsSpent", off.cost);
                FlurryProxy.LogEvent(ev, ht);
                Hide();
            }
        }
    }

    void OnGetMore(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Hide();
            // The panel is hidden, restarting time, before the get-more panel is created.
            Instantiate(GetMorePrefab);
        }
    }
}
