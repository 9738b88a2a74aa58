/*
 * Fills a scrollable list of campaign pages with star totals and unlock state, and restores the
 * page last viewed. When the panel comes in, ResetContent asks SessionManager for every "Stars."
 * entry and reruns on each later data read; OnStarsRetrieved then unlocks pages and picks one to
 * show. The pick waits in page_to_select until LateUpdate finds the list long enough to scroll to
 * it.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CampaignSelectionMenu : MonoBehaviour
{
    public CampaignContentControl[] campaignButtons;

    public UIScrollList listbox;

    public LevelsManager levelsManager;

    public SpriteText campaignLabel;

    public string gameMenuReturnPanel;

    private CrystalButton leaderboardButton;

    /// <summary>
    /// Page waiting to be scrolled to; -1 means none is pending.
    /// </summary>
    private int page_to_select;

    public CampaignSelectionMenu()
    {
        page_to_select = -1;
    }

    public virtual void Awake()
    {
        leaderboardButton = (CrystalButton)transform.Find("LeaderboardsBtn").GetComponent(typeof(CrystalButton));
    }

    public virtual void Start()
    {
        listbox.AddItemSnappedDelegate(new UIScrollList.ItemSnappedDelegate(this.OnListItemSnapped));
    }

    public virtual void OnListItemSnapped(IUIListObject obj)
    {
        // Shows the chapter name whose index matches the snapped item.
        campaignLabel.Text = levelsManager.ChapterNames[obj.Index];
    }

    public virtual void OnPanelAction(UIPanelManager.SHOW_MODE param)
    {
        if (!Application.isPlaying)
        {
            return;
        }
        if (param == UIPanelManager.SHOW_MODE.BringInForward || param == UIPanelManager.SHOW_MODE.BringInBack)
        {
            ResetContent();
            SessionManager.instance.AddReadDataListener(new System.Action(this.ResetContent));
        }
        else
        {
            int snappedIndex = 0;
            if (listbox.SnappedItem != null)
            {
                snappedIndex = listbox.SnappedItem.Index;
            }
            PlayerPrefs.SetInt("LastPlayed" + name, snappedIndex);
            // A new delegate for the same method and target compares equal, so this removes the
            // one added on bring-in.
            SessionManager.instance.RemoveReadDataListener(new System.Action(this.ResetContent));
        }
    }

    public virtual void OnDisable()
    {
        if (SessionManagerInterface.singleton != null)
        {
            SessionManager.instance.RemoveReadDataListener(new System.Action(this.ResetContent));
        }
    }

    public virtual void ResetContent()
    {
        SessionManager.instance.gameMenuReturnPanel = gameMenuReturnPanel;
        SessionManager.retrieveData(new string[] { "Stars.*" }, new CompilerGenerated.RetrieveDataCallback(this.OnStarsRetrieved));
    }

    public virtual void LateUpdate()
    {
        if ((listbox != null) && page_to_select != -1)
        {
            if (listbox.Count > page_to_select)
            {
                listbox.ScrollToItem(page_to_select, 0);
                page_to_select = -1;
            }
        }
    }

    public virtual void Main()
    {
    }

    internal void OnStarsRetrieved(Hashtable response)
    {
        bool cheat = SessionManager.instance.isCheat();
        int lastEnabled = 0;
        bool previousCompleted = true;
        for (int i = 0; i < campaignButtons.Length; i++)
        {
            // Starts the page total from its survival level's stars; a missing key yields null,
            // which Convert turns into 0.
            int stars = System.Convert.ToInt32(response["Stars." + levelsManager.SurvivalLevels[campaignButtons[i].pageIndex]]);
            // Three stars per scene plus three for the survival level, so a page of 10 scenes has
            // a maximum of 33.
            int max = campaignButtons[i].sceneNames.Length * 3 + 3;
            var completed = true;
            // A page counts as completed only when every scene has a stars entry, or cheat mode is
            // on.
            for (int j = 0; j < campaignButtons[i].sceneNames.Length; j++)
            {
                if (cheat || response.ContainsKey("Stars." + campaignButtons[i].sceneNames[j]))
                {
                    stars += System.Convert.ToInt32(response["Stars." + campaignButtons[i].sceneNames[j]]);
                }
                else
                {
                    completed = false;
                }
            }
            // A page unlocks if it or the page before it is completed; the first page is always
            // unlocked because previousCompleted starts true.
            campaignButtons[i].SetEnabled(previousCompleted || completed, stars, max);
            if (previousCompleted || completed)
            {
                lastEnabled = i;
            }
            previousCompleted = completed;
        }
        // Falls back to the last unlocked page when no page was saved.
        int lastPlayed = PlayerPrefs.GetInt("LastPlayed" + name, lastEnabled);
        if (lastPlayed >= 0)
        {
            page_to_select = lastPlayed;
        }
        // Tries the scroll at once; if the list is still too short, later frames retry.
        LateUpdate();
    }
}
