/*
 * Builds the menu scene's object tree in code. GameMenu sets up an orthographic camera and a panel
 * manager, then builds the shop, act map, level dialog and upgrades through their helpers, and
 * builds the main, campaign, extras, options, tips, credits and prompt panels itself. Each panel
 * is made by Panel under the one manager transform, and most controls are made by Button, which
 * wires a tap to a script method and sets the control's local position. Act returns the
 * LevelsManager that the campaign entries and selection menu need, so it must run before the
 * campaign menu is built.
 */
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// A panel below the panel manager, laid out at its own place on the screen.
    static GameObject Panel(Transform manager, string name)
    {
        // The UIPanel is added after the object is found or made, so callers that later call
        // GetComponent<UIPanel>() on a panel rely on this step.
        GameObject go = manager.At(name);
        go.With<UIPanel>();
        return go;
    }

    /// <summary>
    /// Script and method may both be null, which gives a control with no tap handler here; several
    /// callers set the handler afterwards, or use the control only for its position and type.
    /// </summary>
    static T Button<T>(GameObject panel, string path, MonoBehaviour script = null, string method = null, float x = 0, float y = 0) where T : Component
    {
        T c = panel.Control<T>(path, script, method);
        // Only the local position is set, so x and y are relative to the control's parent. Z is
        // kept at 0 so the control lies in its panel's plane.
        c.transform.localPosition = new Vector3(x, y, 0);
        return c;
    }

    /// <summary>
    /// Back buttons pass a null target and back set to true, so only their direction differs from
    /// forward buttons; forward buttons name the panel to open.
    /// </summary>
    static UIBtnChangePanel PanelButton(GameObject panel, string path, string target, float x, float y, bool back = false)
    {
        UIBtnChangePanel b = Button<UIBtnChangePanel>(panel, path, null, null, x, y);
        b.panel = target;
        b.changeDirection = back ? UIPanelManager.MENU_DIRECTION.Backwards : UIPanelManager.MENU_DIRECTION.Forwards;
        return b;
    }

    /// The menu: main menu, campaign selection, the act's map of levels, the level dialog, the
    /// credits shop, upgrades and turret details, extras (credits, tips, intro), options.
    static void GameMenu()
    {
        // An orthographic size of 384 is half the view height, so the screen shows 768 units top
        // to bottom. That is why the buttons below stay within about ±300 vertically.
        Camera("Main Camera", 0).Tagged("MainCamera").Place(0, 0, -500).With<Camera>(c => { c.orthographic = true; c.orthographicSize = 384; });
        Achievements();
        Transform pm = Build.Go("PanelManager").transform;
        UIPanelManager manager = pm.gameObject.With<UIPanelManager>();

        // The credits shop comes first: its dialog reads its prompt before the main menu's counter
        // hides it.
        StarsShop(pm);
        GameObject main = Panel(pm, "MainMenu");
        manager.initialPanel = main.GetComponent<UIPanel>();
        // The play button's tap goes to OmmitIntroButton.OnTap, which is given the manager and the
        // CampaignMenu name here; the button itself is not a panel-changing button.
        OmmitIntroButton play = main.At("PlayBtn").With<OmmitIntroButton>(o => { o.PanelManager = manager; o.DestinationPanel = "CampaignMenu"; });
        Button<UIButton>(main, "PlayBtn", play, "OnTap", 0, 100);
        PanelButton(main, "UpgradesBtn", "Upgrades", 0, 0);
        PanelButton(main, "ExtrasBtn", "Extras", 0, -100);
        PanelButton(main, "OptionsBtn", "Options", 0, -200);
        GameObject credits = main.At("Credits");
        // The counter label is handed to VirtualCurrencyControl, and the Credits control at (400,
        // 300) forwards taps to the same component.
        VirtualCurrencyControl currency = credits.With<VirtualCurrencyControl>(v => v.txt = credits.Label("CurrencyCounter"));
        Button<UIButton>(main, "Credits", currency, "OnTap", 400, 300);

        // Act must run here: each campaign entry below stores the returned LevelsManager, and the
        // breadcrumbs further down use its panel.
        LevelsManager act = Act(pm, manager);

        GameObject campaignMenu = Panel(pm, "CampaignMenu");
        CrystalButton services = campaignMenu.At("LeaderboardsBtn").With<CrystalButton>();
        Button<UIButton>(campaignMenu, "LeaderboardsBtn", services, "ShowLeaderboards", 300, -300);
        Button<UIButton>(campaignMenu, "AchievementsBtn", services, "ShowAchievements", 150, -300);
        PanelButton(campaignMenu, "BackBtn", null, -400, -300, true);
        UIScrollList campaigns = campaignMenu.At("MapsScroll").With<UIScrollList>();
        // An entry per act, side by side: a tap on one that is not in front brings it there.
        CampaignContentControl[] contents = Enumerable.Range(0, Assets.Acts).Select(p =>
        {
            GameObject item = campaigns.gameObject.At("Act" + (p + 1));
            item.transform.localPosition = new Vector3(-300 + 300 * p, 0, 0);
            GameObject page = item.At("Frame/Content");
            CampaignContentControl content = page.With<CampaignContentControl>(c => { c.pageIndex = p; c.levelManager = act; c.levelOffset = 10 * p; c.levelCount = 10; });
            Button<UIButton>(page, "CampaignBtn", content, "OnTap", 0, 0);
            page.Label("StarsIcon/StarCount");
            page.At("Locked");
            return content;
        }).ToArray();
        // The scroll list's items are the act objects, reached two parents up from each content
        // component, the depth of the "Frame/Content" path.
        campaigns.sceneItems = contents.Select(c => c.transform.parent.parent.gameObject).ToArray();
        campaignMenu.With<CampaignSelectionMenu>(c =>
        {
            c.campaignButtons = contents;
            c.listbox = campaigns;
            c.levelsManager = act;
            c.campaignLabel = campaignMenu.Label("CampaignLabel");
            c.gameMenuReturnPanel = "CampaignMenu";
        });
        // The way back, as the menu rebuilds it when it comes back from a level.
        campaignMenu.GetComponent<UIPanel>().PreviousPanelsForBreadcrumbs = new UIPanelBase[] { main.GetComponent<UIPanel>() };
        // The act map's path back has two steps, main menu then campaign menu, one more than the
        // campaign menu's own.
        act.GetComponent<UIPanel>().PreviousPanelsForBreadcrumbs = new UIPanelBase[] { main.GetComponent<UIPanel>(), campaignMenu.GetComponent<UIPanel>() };

        LevelDialog(pm, manager);
        Upgrades(pm);

        GameObject extras = Panel(pm, "Extras");
        PanelButton(extras, "BackBtn", null, -400, -300, true);
        GameObject options = Panel(pm, "Options");
        OptionsPage optionsPage = options.With<OptionsPage>();
        PanelButton(options, "BackBtn", null, -400, -300, true);
        GameObject reset = Panel(pm, "ResetGame");
        reset.Label("Text", "Start the game over? All progress is lost.");
        // Yes starts over and closes the prompt, as No does.
        UIBtnChangePanel yes = Button<UIBtnChangePanel>(reset, "ResetYesBtn", optionsPage, "Reset", -100, -100);
        yes.panel = "ResetGame";
        yes.changeType = UIBtnChangePanel.CHANGE_TYPE.Dismiss;
        // No dismisses the prompt's own UIPanel and runs nothing else.
        Button<UIButton>(reset, "ResetNoBtn", reset.GetComponent<UIPanel>(), "Dismiss", 100, -100);
        // CloudPrompt calls GetComponent<UIPanel>() on the object it gets, so it must get an
        // object made by Panel.
        CloudPrompt(Panel(pm, "CloudPrompt"));
        GameObject cloudButton = options.At("CloudBtn");
        // The toggle is made with no handler. Its script and method are set after CloudButton has
        // been given the off icon's renderer, so the handler it calls is fully set up.
        UIButton cloudToggle = Button<UIButton>(options, "CloudBtn", null, null, 0, 100);
        cloudToggle.spriteText = cloudButton.Label("control_text", "iCloud");
        GameObject offIcon = cloudButton.At("OffIcon");
        offIcon.With<PackedSprite>();
        cloudToggle.scriptWithMethodToInvoke = cloudButton.With<CloudButton>(c => c.offIcon = offIcon.With<MeshRenderer>());
        cloudToggle.methodToInvoke = "Toggle";
        extras.With<ExtrasMenuControl>(e =>
        {
            e.creditsBtn = PanelButton(extras, "CreditsBtn", "Credits", 0, 100);
            e.tipsBtn = PanelButton(extras, "TipsBtn", "Tips", 0, 0);
            // The intro button calls StartIntro on the ExtrasMenuControl being configured, so the
            // lambda's e is both the holder of the button and its target.
            e.introBtn = Button<UIButton>(extras, "IntroBtn", e, "StartIntro", 0, -100);
            // The statistics button gets no handler or target panel here.
            e.statisticsBtn = Button<UIButton>(extras, "StatisticsBtn", null, null, 0, -200);
            Button<UIButton>(extras, "ResetGameBtn", e, "OnResetGameBtn", 0, -300);
            // The game's web site, at the address the setting GAME_SITE_URL names.
            extras.At("WebsiteBtn").With<URLButton>(u => u.URL = Environment.GetEnvironmentVariable("GAME_SITE_URL") ?? "http://127.0.0.1/");
            Button<UIButton>(extras, "WebsiteBtn", null, null, 300, -300);
        });
        GameObject creditsPage = Panel(pm, "Credits");
        PanelButton(creditsPage, "BackBtn", null, -400, -300, true);
        creditsPage.With<CreditsPage>(c =>
        {
            c.CreditsGroup = creditsPage.At("Lines").transform;
            // The line prefab is a bare object with a SpriteText. CreditsPage is given it together
            // with the group that the lines go under.
            c.LinePrefab = Engine.Prefab(() => { GameObject l = new GameObject("Line"); l.AddComponent<SpriteText>(); return l; }).transform;
            // The credits come as inline markup of Line and Separator elements, whose size
            // attribute takes values such as big and small.
            c.CreditsText = new TextAsset("<Credits><Line size=\"big\">Zombie tower defence</Line><Separator size=\"small\"/><Line>Thanks for playing</Line></Credits>");
        });
        GameObject tips = Panel(pm, "Tips");
        PanelButton(tips, "BackBtn", null, -400, -300, true);
        tips.With<TipsPageControl>(t =>
        {
            t.ListBox = tips.At("Pages").With<UIScrollList>();
            t.HintsList = Assets.Hints;
            // Each tip page element carries two labels: the text under PageContent and a page
            // counter.
            t.ListElement = Engine.Prefab(() =>
            {
                GameObject e = new GameObject("TipPage");
                e.Label("PageContent/Text");
                e.Label("Counter");
                return e;
            }).transform;
        });
        GameObject presenter = Panel(pm, "IntroPresenter");
        // RunOnStart is false, so the intro does not play when the scene opens and plays only when
        // started; it then lasts 5.
        presenter.With<IntroPresenter>(p => { p.RunOnStart = false; p.Duration = 5; });
        // The message that the campaign is finished (its art blank) and the session's notice after
        // signing in: off screen, where the game finds them by name and brings them forward.
        Build.Go("CampaignFinished").Place(5000, 0, 0).With<UIPanel>().gameObject.With<PackedSprite>();
        // The notice's text is empty here.
        Notice(Build.Go("GameCenterWarning").Place(5000, 0, 0), "", "WarningOkBtn");
    }

    /// A notice that stands active where the game finds it by name: a text and a button that dismisses it.
    static void Notice(GameObject notice, string text, string button)
    {
        notice.Label("Text", text);
        // The UIPanel added to the notice is also the target of its button, so a tap dismisses the
        // notice itself.
        Button<UIButton>(notice, button, notice.With<UIPanel>(), "Dismiss", 0, -100);
    }

    /// The question whether to keep the progress in the cloud document, with its yes and no.
    static void CloudPrompt(GameObject prompt)
    {
        prompt.Label("Text");
        // Yes calls EnableCloud on a CloudPanel added to the prompt; No only dismisses.
        Button<UIButton>(prompt, "CloudYesBtn", prompt.With<CloudPanel>(), "EnableCloud", -100, -100);
        Button<UIButton>(prompt, "CloudNoBtn", prompt.GetComponent<UIPanel>(), "Dismiss", 100, -100);
    }

    /// The campaign's map: a page per act with a button per level and its stars, the act's
    /// survival button and the leaderboards.
    static LevelsManager Act(Transform pm, UIPanelManager manager)
    {
        GameObject act = Panel(pm, "Act1");
        PanelButton(act, "BackBtn", null, -400, -300, true);
        Button<UIButton>(act, "LeaderboardsBtn", act.At("LeaderboardsBtn").With<CrystalButton>(), "ShowLeaderboards", 300, -300);
        UIScrollList map = act.At("Map").With<UIScrollList>();
        // The pages are named from Page1, one per act, and list index i / 10 selects a level's
        // page, so each page holds ten levels.
        map.sceneItems = Enumerable.Range(1, Assets.Acts).Select(p => map.gameObject.At("Page" + p)).ToArray();
        for (int i = 0; i < Assets.Campaign.Length; i++)
        {
            GameObject page = map.sceneItems[i / 10];
            GameObject b = page.At("Level" + (i + 1));
            // This is a per-iteration copy, so the lambda sees this level's index and not the
            // single shared loop variable i.
            int index = i;
            // Only each page's tenth level is marked last: index % 10 == 9 holds for i = 9, 19,
            // 29.
            LevelSelectionButtonJs select = b.With<LevelSelectionButtonJs>(s => s.campaignLastLevel = index % 10 == 9);
            // The buttons form two rows of five. For i = 7: x = -300 + 150 * 2 = 0, and i % 10 / 5
            // = 1 gives y = 100 - 150 = -50, the second row.
            UIBtnLoadScene button = Button<UIBtnLoadScene>(page, "Level" + (i + 1), select, "OnTap", -300 + 150 * (i % 5), 100 - 150 * (i % 10 / 5));
            button.scene_info = Assets.Campaign[i];
            button.spriteText = b.Label("control_text");
            button.level_index = i;
            // Each level has three stars with Lit and Dark states, each starting at state index 1,
            // Dark.
            for (int s = 0; s < 3; s++) b.At("Stars").At("Star" + s).With<UIStateToggleBtn>(t => t.states = new[] { "Lit", "Dark" }).Set("stateIndex", 1);
        }
        LevelsManager levels = act.With<LevelsManager>(l =>
        {
            l.firstLevelIndex = 0;
            l.sceneCount = Assets.Campaign.Length;
            l.playableScenesStart = Assets.Levels.playableScenesStart;
            l.panelManager = manager;
            l.mapScroll = map;
            l.header = act.Label("Header");
            l.chapterName = act.Label("ChapterName");
            l.starCounter = act.Label("StarCounter");
            // ChapterNames and FinishNotices are index-matched per act, three entries each.
            l.ChapterNames = new[] { "The Farm", "The Town", "The Lab" };
            l.SurvivalLevels = Assets.Survivals;
            l.FinishNotices = new[] { "The farm is safe. Survival is open!", "The town is safe. Survival is open!", "The lab is safe. Survival is open!" };
            // Board names are built from the act number, so act 2 gets "board_act2" and the id
            // "leaderboard.act2".
            l.Leaderboards = Enumerable.Range(1, Assets.Acts).Select(a => "board_act" + a).ToArray();
            l.LeaderboardsIds = Enumerable.Range(1, Assets.Acts).Select(a => "leaderboard.act" + a).ToArray();
            l.finishPrompt = act.At("FinishPrompt");
            l.finishPrompt.Label("Text");
            // The finish prompt's Ok button calls OnBack on a HidePanel added to the prompt.
            Button<UIButton>(l.finishPrompt, "OkBtn", l.finishPrompt.With<HidePanel>(), "OnBack", 0, -100);
        });
        Button<UIButton>(act, "SurvivalBtn", levels, "OnTapSurvival", 300, 0);
        act.At("SurvivalBtn/Locked").With<MeshRenderer>();
        // The survival button's lock overlay has a renderer and an animation named Unlock.
        act.At("SurvivalBtn/Locked").Anim("Unlock");
        for (int s = 0; s < 3; s++)
        {
            GameObject star = act.At("SurvivalBtn/Stars/Star" + s);
            // The survival stars get the same Lit and Dark states as the level stars.
            star.With<UIStateToggleBtn>(t => t.states = new[] { "Lit", "Dark" });
            star.With<MeshRenderer>();
        }
        levels.playIntroButton = Button<UIButton>(act, "PlayIntroBtn", levels, "OnPlayIntro", -300, 300);
        // Saved hidden: the page fills itself, and shows the act's finish notice, when brought in.
        act.SetActiveRecursively(false);
        return levels;
    }

    /// The level dialog: results, the level's turrets, the paid skip and the play buttons.
    static void LevelDialog(Transform pm, UIPanelManager manager)
    {
        GameObject dialog = Panel(pm, "LevelInfo");
        GameObject skip = Panel(pm, "SkipLevel");
        skip.Label("Text", "Skip this level for 10 credits?");
        UIScrollList turrets = dialog.At("TurretsGroup").With<UIScrollList>();
        // There is one list item per name in Assets.Turrets, in the same order.
        turrets.sceneItems = Assets.Turrets.Select(n => turrets.gameObject.At(n)).ToArray();
        dialog.Label("ResultsGroup/SurvivedWaves/Score", "Waves: {0}");
        dialog.At("GunPlaceholder");
        LevelInfoDialogJs info = dialog.With<LevelInfoDialogJs>(d =>
        {
            d.StarsGroup = dialog.At("StarsGroup").transform;
            // Starts holds three star sprites, found as Star0 to Star2 under the stars group.
            d.Starts = Enumerable.Range(0, 3).Select(i => d.StarsGroup.gameObject.At("Star" + i).With<PackedSprite>()).ToArray();
            d.TurretsGroup = turrets.transform;
            d.SideMissionGroup = dialog.At("SideMission").transform;
            d.SideMissionText = dialog.Label("SideMission/Text");
            d.LevelNameLabel = dialog.Label("LevelName");
            d.DebugLevelNameLabel = dialog.Label("DebugLevelName");
            d.ScoreLabel = dialog.Label("Score", "Score: {0}");
            d.MissionText = dialog.Label("Mission");
            d.MissionWaves = dialog.Label("MissionWaves");
            d.panelManager = manager;
            d.newSign = Engine.Prefab(() => new GameObject("NewSign")).transform;
        });
        // BigPlay gets no script or method here, unlike Play, which calls the dialog's
        // OnBringCover.
        info.BigPlay = Button<UIBtnLoadScene>(dialog, "BigPlay", null, null, 0, -250);
        info.Play = Button<UIBtnLoadScene>(dialog, "Play", info, "OnBringCover", 200, -250);
        info.Leaderboards = Button<UIButton>(dialog, "LeaderboardsBtn", info, "ShowLeaderboard", 300, 250);
        info.buySkipLevelBtn = Button<UIButton>(dialog, "BuySkipLevelBtn", info, "OnBuySkip", -200, -250);
        Button<UIButton>(dialog, "BackBtn", info, "OnBack", -400, -300);
        // The skip prompt is its own panel, but its accept button calls back into the level
        // dialog's script. Cancel only dismisses the prompt.
        Button<UIButton>(skip, "SkipBtn", info, "OnSkipLevelAccepted", 0, -100);
        Button<UIButton>(skip, "CancelBtn", skip.GetComponent<UIPanel>(), "Dismiss", 200, -100);
    }

    /// The credits shop: three packs; the store behind it answers unpaid. Its AndroidInAppInit
    /// takes the buttons' purchases to the store and shows the packs' prices; the session's
    /// AndroidInApp, kept across scenes, credits what is paid.
    static void StarsShop(Transform pm)
    {
        GameObject shop = Panel(pm, "CreditsInfo");
        shop.Label("Text", "Get more credits");
        shop.At("AppStorePrompt");
        Button<UIButton>(shop, "CloseBtn", shop.GetComponent<UIPanel>(), "Dismiss", 400, 300);
        shop.With<StarsDialog>(d =>
        {
            d.buttons = Enumerable.Range(1, 3).Select(i =>
            {
                // With i from 1 to 3, the x position -200 + 200 * (i - 1) gives -200, 0 and 200.
                UIButton b = Button<UIButton>(shop, "BuyBtn" + i, null, null, -200 + 200 * (i - 1), 0);
                b.gameObject.Label("price_text");
                // Each pack button has two labels. Only control_text becomes the button's own
                // text; price_text is left for the price.
                b.spriteText = b.gameObject.Label("control_text");
                return b;
            }).ToArray();
            d.purchaseComplete = "Thank you!";
            d.buyingPrompt = "Buying...";
        });
        shop.With<Soomla.Store.AndroidInAppInit>();
    }

    /// The upgrades page: a button per turret that opens the turret's details, and below the
    /// turrets their upgrades, each opening its popup.
    static void Upgrades(Transform pm)
    {
        GameObject upgrades = Panel(pm, "Upgrades");
        PanelButton(upgrades, "BackBtn", null, -400, -300, true);
        GameObject details = Panel(pm, "TowerInfo");
        Notice(Build.Go("UpgradeLocked").Place(0, 0, 500), "Play on to unlock this turret.", "OkBtn");
        details.With<TurretDetailsDialog>(d =>
        {
            d.nameText = details.Label("Name");
            d.descText = details.Label("Description");
            d.turretsGroup = details.At("Turrets").transform;
            // One child per turret name is made under the details group, matching the turret
            // buttons below.
            foreach (string n in Assets.Turrets) d.turretsGroup.At(n);
        });
        Button<UIButton>(details, "CloseBtn", details.GetComponent<UIPanel>(), "Dismiss", 400, 300);
        upgrades.With<UpgradesMenuControl>(u =>
        {
            // The index i places turret buttons 120 units apart from -360.
            u.turretButtons = Assets.Turrets.Select((n, i) =>
            {
                GameObject b = upgrades.At(n);
                b.At("Locked");
                b.At("icon");
                b.Label("control_text", n);
                b.With<TurretDetailsButton>();
                // These UIBtnChangePanel buttons have no target panel set here.
                Button<UIBtnChangePanel>(upgrades, n, null, null, -360 + 120 * i, 0);
                return b.transform;
            }).ToArray();
        });
        // Round buttons that show the upgrade's state and cost: pressed, each passes through its
        // active look back to its state and then opens the popup.
        GameObject rows = upgrades.At("UpgradeRows");
        // This list of six turrets is fixed here and is separate from Assets.Turrets.
        string[] upgradable = { "MachineGun", "GrenadeGun", "TeslaGun", "LaserGun", "Hammer", "Farm" };
        for (int t = 0; t < upgradable.Length; t++)
            for (int n = 1; n <= 3; n++)
            {
                GameObject round = rows.At(upgradable[t] + "/" + n);
                // Each turret has a column of three rounds. For t = 2 and n = 3: x = -360 + 240 =
                // -120 and y = -60 - 120 = -180.
                UIStateToggleBtn toggle = Button<UIStateToggleBtn>(rows, upgradable[t] + "/" + n, round.With<UpgradeButton>(), "Upgrade", -360 + 120 * t, -60 - 40 * n);
                // The states come in pairs, an active look then the resting look, for locked,
                // available and bought.
                toggle.states = new[] { "LockedActive", "Locked", "AvailableActive", "Available", "BoughtActive", "Bought" };
                // Tier 1 starts at index 3, Available; tiers 2 and 3 start at index 1, Locked.
                toggle.Set("stateIndex", n == 1 ? 3 : 1);
                // The method is invoked on press and not on release.
                toggle.whenToInvoke = POINTER_INFO.INPUT_EVENT.PRESS;
                round.With<UpgradeStateButton>();
                // The cost shown is 5 * n: 5, 10 and 15 for tiers 1 to 3.
                round.Label("Cost", (5 * n).ToString());
            }
        upgrades.With<UpgradesPage>(p => { p.starCounter = upgrades.Label("StarCounter"); p.creditsCounter = upgrades.Label("CreditsCounter"); p.upgrades = rows.transform; });
        GameObject popup = Build.Go("UpgradeInfo").Place(0, 0, 400);
        popup.With<UIPanel>();
        popup.With<UpgradeInfo>(u =>
        {
            u.HeaderText = popup.Label("Header");
            u.DescriptionText = popup.Label("Description");
            u.CostLabel = popup.Label("CostLabel");
            u.PlayerBallance = popup.Label("Balance");
            u.CostText = popup.Label("Cost");
            u.Back = Button<UIButton>(popup, "InfoBackBtn", u, "OnBack", -200, -100);
            u.Upgrade = Button<UIButton>(popup, "InfoUpgradeBtn", u, "OnUpgrade", 0, -100);
            u.Buy = Button<UIButton>(popup, "InfoBuyBtn", u, "OnBuy", 200, -100);
            // The get-more button gets no handler here.
            u.GetMoreBtn = Button<UIButton>(popup, "InfoGetMoreBtn", null, null, 0, -200);
        });
    }
}
