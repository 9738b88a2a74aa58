/*
 * Drives one campaign page button in a scrolling chapter list. SetEnabled locks or unlocks the
 * button and shows its star total, sceneNames lists the scenes the page covers, and a tap either
 * scrolls the list to this page or opens its levels through the LevelsManager. Opening a page
 * stores its index in PlayerPrefs under "LastPlayed" plus the nearest panel's name, the same key
 * prefix CampaignSelectionMenu reads back.
 */
using System;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CampaignContentControl : MonoBehaviour
{
    public int pageIndex;

    public LevelsManager levelManager;

    public int levelOffset;

    public int levelCount;

    public CampaignContentControl()
    {
        levelCount = 10;
    }

    public virtual void OnEnable()
    {
        if (!SessionManager.instance)
        {
        }
    }

    public virtual string[] sceneNames
    {
        get
        {
            UIBtnLoadScene[] components = levelManager.GetComponentsInChildren<UIBtnLoadScene>(true);
            // Keeps the slice from levelOffset up to levelOffset + levelCount of all load-scene
            // buttons, inactive ones included; with offset 10 and count 10 that is buttons 10
            // through 19.
            components = (UIBtnLoadScene[]) RuntimeServices.GetRange2(components, levelOffset, levelOffset + levelCount);
            string[] result = new string[components.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = components[i].scene_info;
            }
            return result;
        }
    }

    public virtual void SetEnabled(bool enabled, int total, int max)
    {
        UIButton campaignBtn = (UIButton)transform.Find("CampaignBtn").GetComponent(typeof(UIButton));
        Transform starsIcon = transform.Find("StarsIcon");
        var btnText = (SpriteText)transform.Find("StarsIcon/StarCount").GetComponent(typeof(SpriteText));
        Transform lockedIcon = transform.Find("Locked");
        if (enabled)
        {
            // A requested unlock still fails when the page starts at or past the manager's scene
            // count.
            enabled = levelOffset < levelManager.sceneCount;
        }
        // Pages starting at level 30 or later also need the "Campaign4" preference set to 1.
        if (levelOffset >= 30)
        {
            if (enabled)
            {
                enabled = PlayerPrefs.GetInt("Campaign4") == 1;
            }
        }
        campaignBtn.controlIsEnabled = enabled;
        lockedIcon.gameObject.SetActiveRecursively(!enabled);
        starsIcon.gameObject.SetActiveRecursively(enabled);
        if (enabled)
        {
            btnText.Text = total.ToString() + "/" + max.ToString();
        }
    }

    public virtual void OnTap()
    {
        UIScrollList scrollList = null;
        // Walks up from the parent to the first ancestor that carries a UIScrollList.
        for (Transform transform = this.transform.parent; scrollList == null && transform != null; transform = transform.parent)
        {
            scrollList = (UIScrollList)transform.GetComponent(typeof(UIScrollList));
        }
        if (scrollList != null)
        {
            // A tap on a page other than the snapped one, while the list is not moving, only
            // scrolls to it, and a drag of squared length 10 or more does nothing at all; in every
            // other case, including no scroll list, the levels menu opens.
            if (RuntimeServices.EqualityOperator(scrollList.SnappedItem, null) || scrollList.SnappedItem.transform != this.transform.parent.parent)
            {
                if (!scrollList.ListMoved)
                {
                    UIButton campaignBtn = (UIButton)this.transform.Find("CampaignBtn").GetComponent(typeof(UIButton));
                    POINTER_INFO currentEvent = campaignBtn.CurrentEvent;
                    if (currentEvent.DragDelta.sqrMagnitude < 10)
                    {
                        scrollList.ScrollToItem(pageIndex, 0.33f);
                    }
                    return;
                }
            }
        }
        ShowLevelsMenu();
    }

    public virtual void ShowLevelsMenu()
    {
        levelManager.ShowPage(pageIndex);
        UIPanelBase panel = null;
        for (Transform transform = this.transform.parent; panel == null && transform != null; transform = transform.parent)
        {
            panel = (UIPanelBase)transform.GetComponent(typeof(UIPanelBase));
        }
        if (panel != null)
        {
            PlayerPrefs.SetInt("LastPlayed" + panel.name, pageIndex);
        }
    }
}
