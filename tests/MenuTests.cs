/*
 * Checks the menu through host commands: the upgrades page with its details, locked and info
 * popups, the credits counter and its shop panel, and the loading scene. It also covers the
 * campaign's outro and back navigation, the extras' website button, and, in a level, how one press
 * is shared between the shop bar and the camera drag. Results are read from scene objects found by
 * name and from the panel, text and gui lines the game logs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu's screens and the hand-over to a level, and pointer events shared out by priority.
/// </summary>
public class MenuTests : GameTest
{
    [Fact]
    public void ATurretsDetailsButtonShowsTheDetailsDialogWithThatTurret()
    {
        StartIn("gameMenu");
        // The button is named GrenadeGun while the dialog shows the display name Cannon; only that
        // turret's model is active in the dialog's group.
        Run("press UpgradesBtn", "press GrenadeGun");

        TurretDetailsDialog dialog = Find<TurretDetailsDialog>("TowerInfo");
        Assert.Equal("Cannon", dialog.nameText.Text);
        Assert.Equal("Damages groups of zombies with explosive shells.", dialog.descText.Text);
        Assert.True(dialog.turretsGroup.Find("GrenadeGun").gameObject.active);
        Assert.False(dialog.turretsGroup.Find("MachineGun").gameObject.active);
        Assert.Contains("[panel] PanelManager/TowerInfo brought in", log);
    }

    /// <summary>
    /// True when the turret's Locked overlay under the Upgrades page is active.
    /// </summary>
    static bool Locked(string turret)
    {
        return GameObject.Find("Upgrades").transform.Find(turret + "/Locked").gameObject.active;
    }

    [Fact]
    public void ATurretIsLockedOnTheUpgradesPageUntilALevelThatOffersItIsOpen()
    {
        StartIn("gameMenu");
        Run("press UpgradesBtn", "press TeslaGun");
        Assert.True(Locked("TeslaGun"));
        Assert.False(Locked("MachineGun"));
        Assert.Contains("[panel] UpgradeLocked brought in", log);

        // Three stars on level01 unlock the tesla gun; the menu is loaded again so the page is
        // rebuilt from the stored data.
        SessionManagerInterface.StoreData("Stars.level01", 3);
        Application.LoadLevel("gameMenu");
        Step(Frame * 2);
        Run("press UpgradesBtn", "press TeslaGun");
        Assert.False(Locked("TeslaGun"));
        // Exactly one child of the details group is active, and it is the tesla gun.
        Assert.Equal("TeslaGun", Find<TurretDetailsDialog>("TowerInfo").turretsGroup.Cast<Transform>().Single(t => t.gameObject.active).name);
    }

    [Fact]
    public void TheCreditsCounterFollowsTheCreditsAndItsTapOpensTheShop()
    {
        StartIn("gameMenu");
        VirtualCurrencyControl counter = Find<VirtualCurrencyControl>("Credits");
        // The counter starts at 0 on a fresh run and changes at once on addCredits, without a
        // frame step.
        Assert.Equal("0", counter.txt.Text);
        SessionManager.instance.addCredits(7);
        Assert.Equal("7", counter.txt.Text);

        Run("press Credits");
        Assert.True(GameObject.Find("CreditsInfo").active);
        Assert.Contains("[panel] PanelManager/CreditsInfo brought in", log);
        Assert.Equal("Get more credits", GameObject.Find("CreditsInfo").transform.Find("Text").GetComponent<SpriteText>().Text);
    }

    [Fact]
    public void ALoadingSceneLoadsTheLevelItWasGiven()
    {
        StartIn("gameMenu");
        // The loading scene takes its target level and hint pattern from static fields, so both
        // must be set before it loads. It then records itself as the last loading level and shows
        // a hint matching the pattern.
        LoadingScene.levelToLoad = "level02";
        LoadingScene.hintPattern = "money";
        Application.LoadLevel("loading3");
        Step(Frame * 3);

        Assert.Equal("level02", Application.loadedLevelName);
        Assert.Equal("loading3", LoadingScene.LastLoadingLevel);
        Assert.Contains(log, l => l.Contains("Loading/Hint") && l.Contains("Killed zombies pay for new turrets."));
    }

    [Fact]
    public void APressOnTheGroundGoesToTheShopFirstAndOnlyOtherwiseMovesTheCamera()
    {
        StartIn("level03");
        Transform camera = Camera.main.transform;
        Vector3 start = camera.position;
        // A drag on open ground moves the camera, so its x differs from the start at two decimal
        // places.
        Run("drag 500 380 460 380");
        Assert.NotEqual(start.x, camera.position.x, 2);

        Vector3 before = camera.position;
        int money = Player.instance.money;
        Vector3 cell = Camera.main.WorldToScreenPoint(Grid.instance.toWorldPos(4, 3));
        // After the shop button is pressed, the same drag ends on cell (4, 3) and places one
        // machine gun for 80 money; the camera does not move.
        Run("press MachineGunBtn", string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag 500 380 {0} {1}", cell.x, cell.y));
        Assert.Equal(before, camera.position);
        Assert.Equal(money - 80, Player.instance.money);
        Assert.Single(GameObject.FindGameObjectsWithTag("Defender"));
    }

    [Fact]
    public void WinningTheLastActsLastLevelPlaysTheOutroWhichItsActsIntroButtonThenReplays()
    {
        StartIn("gameMenu");
        SessionManagerInterface.StoreData("SkipIntro", 1);
        // Three stars on the first 29 campaign levels leave level30 as the one to win.
        foreach (string level in Assets.Campaign.Take(29)) SessionManagerInterface.StoreData("Stars." + level, 3);
        Application.LoadLevel("gameMenu");
        // Before the outro has played, the act's intro button is absent; after it, the same route
        // shows the button.
        Run("wait 0.1", "press PlayBtn", "tap 812 384", "tap 812 384");
        Assert.Contains("[text] PanelManager/Act1/ChapterName: The Lab", log);
        Assert.False(GameObject.Find("PlayIntroBtn"));
        Run("press Level30", "press BigPlay", "wait 2");
        Assert.Equal("level30", Application.loadedLevelName);

        GameControl.instance.GameFinished(true);
        // Winning level30 and pressing Next loads the Outro scene, which after 8 s shows the
        // campaign-finished screen.
        Run("wait 8", "press Next", "wait 1");
        Assert.Equal("Outro", Application.loadedLevelName);
        Run("wait 8");
        Assert.Contains("[gui] CampaignFinished shown", log);
        Run("press PlayBtn", "tap 812 384", "tap 812 384");
        Assert.True(GameObject.Find("PlayIntroBtn"));
    }

    [Fact]
    public void AfterALevelTheCampaignMenusBackLeadsToTheMainMenu()
    {
        StartIn("gameMenu");
        SessionManagerInterface.StoreData("SkipIntro", 1);
        Run("press PlayBtn", "press CampaignBtn", "press Level1", "press BigPlay", "wait 2");
        GameControl.instance.GameFinished(true);
        Run("wait 8", "press Next", "wait 1");
        // After a won level the menu comes back on the campaign panel, and Back from there leads
        // to the main menu.
        Assert.Equal("CampaignMenu", UIPanelManager.instance.CurrentPanel.name);
        Run("press BackBtn", "wait 1");
        Assert.Equal("MainMenu", UIPanelManager.instance.CurrentPanel.name);
    }

    [Fact]
    public void TheWebsiteButtonOpensTheSitesAddress()
    {
        StartIn("gameMenu");
        Run("press ExtrasBtn", "press WebsiteBtn");
        // The button's address appears in the application's open-URL log line.
        Assert.Contains("[application] open URL http://127.0.0.1/", log);
    }

    [Fact]
    public void AnUpgradesButtonShowsItsPopupWhoseUpgradeIsEnabledOnlyWhenAvailable()
    {
        StartIn("gameMenu");
        // Upgrade buttons are named by number. Button 1 shows a machine gun upgrade costing 5 with
        // its control enabled, and button 2 a locked one with its control disabled. InfoBackBtn
        // closes the popup.
        Run("press UpgradesBtn", "press 1");
        Assert.Contains("[panel] UpgradeInfo brought in", log);
        Assert.Contains("[text] UpgradeInfo/Header: Machine Gun", log);
        Assert.Contains("[text] UpgradeInfo/Description: Damage +10%", log);
        Assert.Contains("[text] UpgradeInfo/Cost: 5", log);
        Assert.True(Find<UpgradeInfo>("UpgradeInfo").Upgrade.controlIsEnabled);

        Run("press InfoBackBtn", "press 2");
        Assert.Contains("[text] UpgradeInfo/Description: Locked", log);
        Assert.False(Find<UpgradeInfo>("UpgradeInfo").Upgrade.controlIsEnabled);
        Run("press InfoBackBtn");
        Assert.Null(GameObject.Find("UpgradeInfo"));
    }
}
