using System;
using System.Collections;
using Boo.Lang.Runtime;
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

    private int page_to_select;

    public CampaignSelectionMenu()
    {
        page_to_select = -1;
    }

    public virtual void Awake()
    {
        leaderboardButton = ((CrystalButton) ((Component) ((Component) transform.Find("LeaderboardsBtn")).transform).GetComponent(typeof(CrystalButton)));
    }

    public virtual void Start()
    {
        listbox.AddItemSnappedDelegate(new UIScrollList.ItemSnappedDelegate(this.OnListItemSnapped));
    }

    public virtual void OnListItemSnapped(IUIListObject obj)
    {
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
            int num = 0;
            if (listbox.SnappedItem != null)
            {
                num = listbox.SnappedItem.Index;
            }
            PlayerPrefs.SetInt(RuntimeServices.op_Addition("LastPlayed", name), num);
            SessionManager.instance.RemoveReadDataListener(new System.Action(this.ResetContent));
        }
    }

    public virtual void OnDisable()
    {
        if ((SessionManagerInterface.singleton) != null)
        {
            SessionManager.instance.RemoveReadDataListener(new System.Action(this.ResetContent));
        }
    }

    public virtual void ResetContent()
    {
        SessionManager.instance.gameMenuReturnPanel = gameMenuReturnPanel;
        SessionManager.retrieveData((string[]) (new string[] { "Stars.*" }), new CompilerGenerated.RetrieveDataCallback(this.OnStarsRetrieved));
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
        bool flag = SessionManager.instance.isCheat();
        int num = 0;
        bool flag2 = true;
        for (int i = 0; i < campaignButtons.Length; i++)
        {
            int num2 = System.Convert.ToInt32(response[RuntimeServices.op_Addition("Stars.", levelsManager.SurvivalLevels[campaignButtons[i].pageIndex])]);
            int max = campaignButtons[i].sceneNames.Length * 3 + 3;
            var locked = true;
            for (int j = 0; j < campaignButtons[i].sceneNames.Length; j++)
            {
                if (!(!(flag || response.ContainsKey(RuntimeServices.op_Addition("Stars.", campaignButtons[i].sceneNames[j])))))
                {
                    int num3 = System.Convert.ToInt32(response[RuntimeServices.op_Addition("Stars.", campaignButtons[i].sceneNames[j])]);
                    num2 += num3;
                }
                else
                {
                    locked = false;
                }
            }
            campaignButtons[i].SetEnabled(flag2 || locked, num2, max);
            if (flag2 || locked)
            {
                num = i;
            }
            flag2 = locked;
        }
        int num4 = PlayerPrefs.GetInt(RuntimeServices.op_Addition("LastPlayed", name), num);
        if (num4 >= 0)
        {
            page_to_select = num4;
        }
        LateUpdate();
    }
}
