/*
 * Button handlers that open the virtual currency panel or forward achievement and leaderboard
 * requests to SessionManager.
 */
using System;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CrystalButton : MonoBehaviour
{
    public GameObject hidePanel;

    public string leaderboard;

    public CrystalButton()
    {
    }

    public virtual void BuyStars()
    {
        VirtualCurrencyControl.GetPanel().Show();
        // hidePanel is optional; without it only the currency panel changes.
        if (hidePanel)
        {
            hidePanel.SetActiveRecursively(false);
        }
    }

    public virtual void ShowAchievements()
    {
        SessionManager.instance.ShowAchievements();
    }

    public virtual void ShowLeaderboards()
    {
        SessionManager.instance.ShowLeaderboards();
    }

    public virtual void ShowGameCenterPrompt()
    {
    }

    public virtual void Main()
    {
    }
}
