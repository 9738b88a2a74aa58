/*
 * Tests the menu's options and extras through host commands and the data they store: resetting the
 * game, switching the cloud document on and off, and buying a level skip. It also checks the
 * notice after an act's last level that opens survival. Stored reads one saved value back through
 * retrieveData.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu's options and extras: starting over, the cloud document, skipping a level for credits.
/// </summary>
public class OptionsTests : GameTest
{
    /// <summary>
    /// read is set only by the callback, so the value is taken only after retrieveData has called
    /// it.
    /// </summary>
    static int Stored(string key)
    {
        Hashtable read = null;
        SessionManager.retrieveData(new[] { key }, d => read = d);
        return System.Convert.ToInt32(read[key]);
    }

    [Fact]
    public void StartingOverForgetsTheStarsAndTheCredits()
    {
        StartIn("gameMenu");
        SessionManagerInterface.StoreData("Stars.level01", 3);
        SessionManager.instance.addCredits(5);
        // Adding 5 gives 8, so the session held 3 credits before.
        Assert.Equal(8, SessionManager.instance.Credits);

        // Reset first shows a confirmation panel; only its Yes clears credits and stars.
        Run("press ExtrasBtn", "press ResetGameBtn");
        Assert.Contains("[gui] PanelManager/ResetGame shown", log);
        Run("press ResetYesBtn");
        Assert.Contains("[panel] PanelManager/ResetGame dismissed", log);
        Assert.Equal(0, SessionManager.instance.Credits);
        Assert.Equal(0, Stored("Stars.level01"));
        // After the reset the key must no longer appear in the cloud file.
        Assert.DoesNotContain("Stars.level01", CloudProxy.ReadFile());
    }

    [Fact]
    public void TheCloudButtonAsksAndThenTurnsTheCloudDocumentOnAndOff()
    {
        StartIn("gameMenu");
        Run("press OptionsBtn");
        Assert.Contains("[text] PanelManager/Options/CloudBtn/control_text: iCloud Off", log);
        // Each CloudBtn press asks first; the first Yes turns the document on and logs the
        // analytics event, and the second turns it off.
        Run("press CloudBtn", "press CloudYesBtn");
        Assert.True(CloudProxy.IsEnabled());
        Assert.Contains("[analytics] enableCloud", log);
        Run("press CloudBtn", "press CloudYesBtn");
        Assert.False(CloudProxy.IsEnabled());
    }

    [Fact]
    public void ALevelCanBeSkippedForTenCreditsWhichUnlocksTheNext()
    {
        StartIn("gameMenu");
        SessionManagerInterface.StoreData("SkipIntro", 1);
        // With too few credits the skip panel opens, but its Skip button is disabled.
        Run("press PlayBtn", "press CampaignBtn", "press Level1", "press BuySkipLevelBtn");
        Assert.Equal("[gui] PanelManager/SkipLevel shown", log.Last(l => l.Contains("SkipLevel")));
        Assert.False(GameObject.Find("SkipBtn").GetComponent<UIButton>().controlIsEnabled);
        Run("press CancelBtn");

        SessionManager.instance.addCredits(12);
        // Twelve credits buy the skip for ten, leaving 2. Level01 gets no stars, but Level2
        // becomes playable.
        Run("press BuySkipLevelBtn", "press SkipBtn", "wait 0.1");
        Assert.Equal(2, SessionManager.instance.getCredits());
        Assert.Equal(0, Stored("Stars.level01"));
        Assert.Equal("[gui] PanelManager/SkipLevel hidden", log.Last(l => l.Contains("SkipLevel")));
        Assert.True(GameObject.Find("Level2").GetComponent<UIBtnLoadScene>().controlIsEnabled);
    }

    [Fact]
    public void WinningTheActsLastLevelShowsTheNoticeThatThenUnlocksSurvival()
    {
        StartIn("gameMenu");
        SessionManagerInterface.StoreData("SkipIntro", 1);
        Run("press PlayBtn", "press CampaignBtn");
        UIButton survival = GameObject.Find("SurvivalBtn").GetComponent<UIButton>();
        Assert.False(survival.controlIsEnabled);

        // Two stars on the first ten levels, with level10 as the won level, bring up the act's
        // finish notice. Survival stays disabled until OK is pressed and four seconds pass, and
        // input is unblocked afterwards.
        foreach (string level in Assets.Campaign.Take(10)) SessionManagerInterface.StoreData("Stars." + level, 2);
        SessionManager.instance.wonLevel = "level10";
        Application.LoadLevel("gameMenu");
        Run("wait 0.1", "press PlayBtn", "press CampaignBtn");
        survival = GameObject.Find("SurvivalBtn").GetComponent<UIButton>();
        Assert.False(survival.controlIsEnabled);
        Assert.Contains("[text] PanelManager/Act1/FinishPrompt/Text: The farm is safe. Survival is open!", log);

        Run("press OkBtn", "wait 4");
        Assert.True(survival.controlIsEnabled);
        Assert.False(UIManager.instance.blockInput);
    }
}
