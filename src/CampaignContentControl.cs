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
        if (!(bool) SessionManager.instance)
        {
        }
    }

    public virtual string[] sceneNames
    {
        get
        {
            UIBtnLoadScene[] components = levelManager.GetComponentsInChildren<UIBtnLoadScene>(true);
            components = (UIBtnLoadScene[]) RuntimeServices.GetRange2((System.Array) components, levelOffset, levelOffset + levelCount);
            string[] result = new string[Extensions.get_length((System.Array) components)];
            for (int i = 0; i < Extensions.get_length((System.Array) result); i++)
            {
                result[i] = components[i].scene_info;
            }
            return result;
        }
    }

    public virtual void SetEnabled(bool enabled, int total, int max)
    {
        UIButton component = ((UIButton) ((Component) ((Component) this.transform.Find("CampaignBtn")).transform).GetComponent(typeof(UIButton)));
        Transform transform = this.transform.Find("StarsIcon");
        var btnText = ((SpriteText) ((Component) ((Component) this.transform.Find("StarsIcon/StarCount")).transform).GetComponent(typeof(SpriteText)));
        Transform transform2 = this.transform.Find("Locked");
        bool flag = enabled;
        if (enabled)
        {
            flag = levelOffset < levelManager.sceneCount;
        }
        enabled = flag;
        if (levelOffset >= 30)
        {
            bool flag2 = enabled;
            if (enabled)
            {
                flag2 = PlayerPrefs.GetInt("Campaign4") == 1;
            }
            enabled = flag2;
        }
        component.controlIsEnabled = enabled;
        ((Component) transform2).gameObject.SetActiveRecursively(!enabled);
        ((Component) transform).gameObject.SetActiveRecursively(enabled);
        if (enabled)
        {
            btnText.Text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(total.ToString(), "/"), max.ToString());
        }
    }

    public virtual void OnTap()
    {
        UIScrollList uIScrollList = null;
        for (Transform transform = this.transform.parent; uIScrollList == null && transform != null; transform = transform.parent)
        {
            uIScrollList = (UIScrollList) ((Component) transform).GetComponent(typeof(UIScrollList));
        }
        if ((uIScrollList) != null)
        {
            if (RuntimeServices.EqualityOperator(uIScrollList.SnappedItem, null) || uIScrollList.SnappedItem.transform != this.transform.parent.parent)
            {
                if (!uIScrollList.ListMoved)
                {
                    POINTER_INFO currentEvent = new POINTER_INFO();
                    UIButton uIButton = ((UIButton) ((Component) ((Component) this.transform.Find("CampaignBtn")).transform).GetComponent(typeof(UIButton)));
                    currentEvent = uIButton.CurrentEvent;
                    if (currentEvent.DragDelta.sqrMagnitude < 10)
                    {
                        uIScrollList.ScrollToItem(pageIndex, 0.33f);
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
        UIPanelBase uIPanelBase = null;
        for (Transform transform = this.transform.parent; uIPanelBase == null && transform != null; transform = transform.parent)
        {
            uIPanelBase = (UIPanelBase) ((Component) transform).GetComponent(typeof(UIPanelBase));
        }
        if ((uIPanelBase) != null)
        {
            PlayerPrefs.SetInt(RuntimeServices.op_Addition("LastPlayed", uIPanelBase.name), pageIndex);
        }
    }
}
