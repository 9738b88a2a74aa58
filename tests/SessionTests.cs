/*
 * Checks SessionManager's handling of the player's data and credits. The tests cover saving data
 * and reading it back after a simulated restart, store purchases, spending credits inside a level,
 * and the refund of unused bought power-ups at the level's end. Json round-trips, including under
 * a decimal-comma culture, the cloud prompt with save on quit, and the reward for a review are
 * covered too. Most credit checks compare values before and after an action, so they do not depend
 * on the starting balance.
 */
using System.Collections;
using System.IO;
using System.Linq;
using Boo.Lang;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's saved data, purchases (which the store stand-ins leave unpaid), refunds, and the
/// JSON the data is kept in.
/// </summary>
public class SessionTests : GameTest
{
    [Fact]
    public void TheSessionSavesThePlayersDataAndANewSessionReadsItBackFromTheCloudDocument()
    {
        StartIn("gameMenu");
        // The static StoreData only records the value. The instance's StoreData() then writes the
        // cloud document, which CloudProxy.ReadFile returns.
        SessionManagerInterface.StoreData("Stars.level01", 3);
        SessionManager.instance.addCredits(12);
        SessionManager.instance.StoreData();
        Assert.Contains("Stars.level01", CloudProxy.ReadFile());

        // A new run of the program: nothing of the last session is left in memory.
        Engine.Reset();
        // Clearing both singletons makes StartIn build a new SessionManager, which has to load
        // everything from the cloud document.
        SessionManager.instance = null;
        SessionManagerInterface.singleton = null;
        StartIn("gameMenu");
        Hashtable read = null;
        // The callback has already run when the assert reads read, so in this setup retrieval
        // completes synchronously.
        SessionManager.retrieveData(new[] { "Stars.level01" }, data => read = data);

        Assert.Equal(3, System.Convert.ToInt32(read["Stars.level01"]));
        Assert.Equal(12 + 3, SessionManager.instance.getCredits());
    }

    [Fact]
    public void BuyingCreditsFromTheStoreIsNotPaidAndLeavesTheCreditsAsTheyWere()
    {
        StartIn("gameMenu");
        int credits = SessionManager.instance.Credits;
        bool? paid = null;
        SessionManager.instance.BuyCredits(SessionManager.instance.products[0].FullIdentifier, ok => paid = ok);
        // The store reports the purchase as unpaid synchronously, through the callback.
        Assert.False(paid);

        Run("press Credits", "press BuyBtn1");
        Assert.Contains(log, l => l.Contains("[store] purchase of 10_stars not paid"));
        Assert.Equal(credits, SessionManager.instance.Credits);
    }

    [Fact]
    public void APaidStorePurchaseAddsThePacksCreditsOnceAfterSeveralMenuVisits()
    {
        StartIn("gameMenu");
        // Two extra menu loads before buying. The paid pack must still add its 30 credits just
        // once.
        for (int i = 0; i < 2; i++)
        {
            Application.LoadLevel("gameMenu");
            Step(Frame * 2);
        }
        Run("press Credits");
        int credits = SessionManager.instance.Credits;
        // Makes the next store purchase go through as paid.
        Soomla.Store.SoomlaStore.PayNextPurchaseForTest();
        Run("press BuyBtn2");
        Assert.Equal(credits + 30, SessionManager.instance.Credits);
    }

    [Fact]
    public void TheShopBarSellsHeartsForCreditsAndSkipsTheLevel()
    {
        StartIn("level03");
        SessionManager.instance.addCredits(20);
        int health = Player.instance.health;
        Run("press BuyHeartsBtn");
        Assert.Equal(0f, Time.timeScale);
        // Hearts cost 3 credits, and the dialog stops time while it is open.
        Assert.Contains("[text] PurchaseDialog(Clone)/CostLabel: 3", log);
        Run("press BuyBtn", "wait 0.1");
        Assert.Equal(health + 3, Player.instance.health);
        // 20 credits minus 3 leaves 17, and the label must show the same number.
        Assert.Equal(17, SessionManager.instance.getCredits());
        Assert.Equal("[text] GuiCamera/MoneyIndicator/Group/CreditsLabel: 17", log.Last(l => l.Contains("CreditsLabel")));

        Run("press BuySkipLevelBtn", "press BuyBtn", "wait 3");
        // Skipping the level takes 15 credits, from 17 to 2, and ends the level as won.
        Assert.Equal(2, SessionManager.instance.getCredits());
        Assert.Contains("[text] SummaryScreen(Clone)/ResultText: You Win!", log);
    }

    [Fact]
    public void TheLevelsEndRefundsTheBoughtPowerupsThatWereNotUsed()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        // Spent credits are recorded in this table, keyed by the device id read next.
        Hashtable spent = SessionManager.instance.SpentCreditsStore;
        string device = SessionManager.instance.DeviceId;
        // Two bought freezes (true) and one picked heroism (false).
        GuiPowerupsManager.Instance.CollectPowerup(EPowerupType.Freeze, 2, true);
        GuiPowerupsManager.Instance.CollectPowerup(EPowerupType.Heroism, 1, false);

        GameControl.instance.GameFinished(true);
        Step(0.5f);
        // Only bought power-ups are refunded. The two freezes at 3 credits each show as −6 against
        // the device, and the picked heroism adds nothing.
        Assert.Equal(-2 * 3, System.Convert.ToInt32(spent[device]));
        Assert.Equal(0, GuiPowerupManagerInterface.InterfaceInstance.RefundPowerups());
    }

    [Fact]
    public void JsonDumpsANestedTableThatParsesBackToTheSameValues()
    {
        // Covers escaped quotes and a newline, an int, a bool, a nested table, and a list holding
        // a null.
        Hash data = new Hash { { "name", "a \"b\"\n" }, { "stars", 3 }, { "on", true }, { "inner", new Hash { { "list", new ArrayList { 1, "x", null } } } } };
        string text = Json.dump(data);
        Hashtable back = (Hashtable)Json.parse(text);

        Assert.Equal("a \"b\"\n", back["name"]);
        Assert.Equal(3, back["stars"]);
        Assert.Equal(true, back["on"]);
        UnityScript.Lang.Array list = (UnityScript.Lang.Array)((Hashtable)back["inner"])["list"];
        Assert.Equal(new object[] { 1, "x", null }, new object[] { list[0], list[1], list[2] });
        // A table with a non-string key cannot be written as JSON, so dump throws.
        Assert.Throws<System.Exception>(() => Json.dump(new Hashtable { { 1, 2 } }));

        // A device whose numbers take a decimal comma still writes JSON numbers.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE formats 12.5 as "12,5". The round-trip must still read back 12.5.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Assert.Equal(12.5, System.Convert.ToDouble(((Hashtable)Json.parse(Json.dump(new Hash { { "time", 12.5f } })))["time"]));
        }
        finally
        {
            // Restoring the culture keeps the change from leaking into later tests.
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ANewDeviceIsAskedAboutTheCloudAndQuittingSavesTheData()
    {
        StartIn("gameMenu");
        Assert.Contains("[text] CloudPrompt/Text: Keep your progress in the cloud?", log);
        Run("press CloudNoBtn");
        Assert.Contains("[panel] CloudPrompt dismissed", log);

        SessionManagerInterface.StoreData("SkipIntro", 1);
        // Storing a value alone does not write the cloud document; quitting does.
        Assert.DoesNotContain("SkipIntro", CloudProxy.ReadFile());
        Run("quit");
        Assert.Contains("SkipIntro", CloudProxy.ReadFile());
    }

    [Fact]
    public void AfterALaterLevelsWinThePlayerIsAskedToRateTheGameAndAReviewPaysCredits()
    {
        StartIn("level05");
        GameControl.instance.GameFinished(true);
        Run("wait 8");
        int credits = SessionManager.instance.getCredits();
        Assert.Contains("[gui] RateThisApp(Clone) shown", log);
        Run("press ReviewBtn");
        Assert.Contains(log, l => l.StartsWith("[application] open URL market://details"));
        // The review opens the store page, pays 5 credits and closes the dialog.
        Assert.Equal(credits + 5, SessionManager.instance.getCredits());
        Assert.Null(GameObject.Find("RateThisApp(Clone)"));
    }
}
