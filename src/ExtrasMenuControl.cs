/*
 * Handles the extras menu: on Start it disables whichever of the statistics, intro, tips and
 * credits buttons are assigned, and on request it starts the intro or shows the reset-game panel.
 */
using System;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ExtrasMenuControl : MonoBehaviour
{
    public UIButton statisticsBtn;

    public UIButton introBtn;

    public UIButton tipsBtn;

    public UIButton creditsBtn;

    private UIPanel resetPanel;

    public ExtrasMenuControl()
    {
    }

    public virtual void Awake()
    {
        // Looks up the panel once by the scene object name "ResetGame"; OnResetGameBtn relies on
        // it.
        resetPanel = ((UIPanel) ((Component) GameObject.Find("ResetGame").transform).GetComponent(typeof(UIPanel)));
    }

    public virtual void tryToDisable(UIButton btn)
    {
        if ((btn) != null)
        {
            btn.controlIsEnabled = false;
        }
    }

    public virtual void Start()
    {
        tryToDisable(statisticsBtn);
        tryToDisable(introBtn);
        tryToDisable(tipsBtn);
        tryToDisable(creditsBtn);
    }

    public virtual void StartIntro()
    {
        // Clears showOnFinish before bringing the presenter in through the parent's
        // UIPanelManager.
        IntroPresenterInterface.IfaceInstance.showOnFinish = string.Empty;
        UIPanelManager panelManager = (UIPanelManager)transform.parent.GetComponent(typeof(UIPanelManager));
        panelManager.BringIn("IntroPresenter", UIPanelManager.MENU_DIRECTION.Forwards);
    }

    public virtual void OnResetGameBtn()
    {
        // Moves the panel to the origin at z -30 before activating it.
        resetPanel.transform.position = new Vector3(0, 0, -30);
        resetPanel.gameObject.SetActiveRecursively(true);
    }

    public virtual void Main()
    {
    }
}
