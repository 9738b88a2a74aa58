/*
 * Builds the in-level GUI beneath a GuiCamera child of the control object, along with the prefab
 * panels that its buttons and managers open. Objects are reached by path through Build.At, which
 * creates missing steps and reuses existing ones, so the same path used twice refers to one
 * object. Each panel helper passes a builder to Engine.Prefab and returns a component of the
 * result, and these results are assigned to fields of the GUI managers that Gui adds to the
 * camera. Level calls Gui and then Minigames, which builds the power-up minigame objects at the
 * scene root.
 */
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// The GUI camera and what hangs below it: the turret shop bar, wave and countdown labels,
    /// counters, money and health, time controls, the tower context menu and the power-up panel.
    static GameObject Gui(Transform control)
    {
        // The GUI sits near (1000, 100, 1000), well away from the level's terrain near the origin.
        // The prefab panels below are placed near the same point.
        GameObject gui = control.At("GuiCamera").Tagged("GuiCamera");
        gui.transform.position = new Vector3(1000, 100, 1000);
        // An orthographic size of 384 shows 768 units vertically. The mask draws only the GUI
        // layer, which is the one layer the level camera leaves out, and the higher depth draws
        // this camera after it.
        gui.With<Camera>(c => { c.orthographic = true; c.orthographicSize = 384; c.depth = 10; c.cullingMask = 1 << Layer("GUI"); });

        GameObject list = gui.At("BottomEdge/BuyTurretScrollBox");
        list.transform.localPosition = new Vector3(0, -330, 10);
        list.At("Mover");
        // The whole shop, thirteen buttons 55 apart, is seen right of the time controls.
        UIScrollList scroll = list.With<UIScrollList>(l => l.viewableArea = new Vector2(720, 80));
        // Keeps the names ending in "_00" plus those with no underscore, which is 13 of the 15;
        // MachineGun_01 and GrenadeGun_01 are dropped. The index i counts within this filtered
        // list.
        scroll.sceneItems = Assets.GunNames.Where(n => n.EndsWith("_00") || !n.Contains('_')).Select((n, i) =>
        {
            GameObject item = list.At(n);
            // The x position is -200 + 55i, running from -200 for i = 0 to 460 for i = 12.
            item.transform.localPosition = new Vector3(-200 + 55 * i, 0, 0);
            // The button sits below its item and its name drops "_00": "MachineGun_00" gives
            // "MachineGunBtn", while "RocketStrike" gives "RocketStrikeBtn".
            UIRadioBtnNoToggle b = item.Control<UIRadioBtnNoToggle>(n.Replace("_00", "") + "Btn");
            b.gameObject.layer = Layer("GUI");
            // Replaces the null target that Control gave the button.
            b.scriptWithMethodToInvoke = Turret(n);
            b.gameObject.Label("MoneyLabel");
            return item;
        }).ToArray();

        // Five extra purchase buttons along the bottom edge, at x = 100 + 70i, from 100 to 380.
        string[] specials = { "BuyCoinsBtn", "BuyHeartsBtn", "BuyTurretsBtn", "BuyCreditsBtn", "BuySkipLevelBtn" };
        for (int i = 0; i < specials.Length; i++)
        {
            UIRadioBtnNoToggle special = gui.Control<UIRadioBtnNoToggle>("BottomEdge/" + specials[i]);
            special.gameObject.layer = Layer("GUI");
            special.transform.localPosition = new Vector3(100 + 70 * i, -260, 10);
        }
        // Created at the scene root, not under the GUI camera.
        Build.Go("PurchaseManager").With<GuiPurchaseManager>(p => p.PurchaseDialogPrefab = PurchaseDialog());

        GameObject warning = gui.At("TopEdge/WarningText");
        warning.With<SpriteText>();
        warning.With<EZGuiColorAnimationHelper>();
        warning.Anim("WarningTextShow");
        // Label creates the whole path and returns its SpriteText, whose object then receives the
        // show animation.
        gui.Label("TopEdge/WaveLabel/WaveCounter").gameObject.Anim("WaveCounterShowAnim");
        GameObject first = gui.Label("TopEdge/WaveLabel/FirstWave", "First wave!").gameObject;
        first.Anim("FirstWaveShowAnim", "FirstWaveLoopAnim", "FirstWaveHideAnim");
        first.With<RealTimeAnimation>();
        SpriteText countdown = gui.Label("TopEdge/Countdown");
        // Uses the GUI camera made above, so this call must come after the Camera is added.
        countdown.RenderCamera = gui.GetComponent<Camera>();
        UIButton rush = gui.Control<UIButton>("TopEdge/Countdown/Rush");
        rush.gameObject.layer = Layer("GUI");
        // A child of Countdown, so this position is measured from the countdown label.
        rush.transform.localPosition = new Vector3(0, 300, 10);
        rush.gameObject.Anim("RushButtonShowAnim", "RushButtonHideAnim");
        rush.gameObject.With<RealTimeAnimation>();
        gui.At("TopEdge/Countdown/Rush/Progress").With<MeshRenderer>();

        gui.Label("TopRightEdge/HideOnMinigames/MouseCounter");
        gui.Label("TopRightEdge/HideOnMinigames/SnareCounter");
        gui.At("TopRightEdge/HideOnMinigames/SnareIcon");

        gui.Label("MoneyIndicator/Group/HealthLabel");
        gui.Label("MoneyIndicator/Group/MoneyLabel");
        gui.Label("MoneyIndicator/Group/CreditsLabel");
        gui.At("MoneyIndicator/Group/HealthIcon").Anim("HealthIconPulse");
        gui.At("MoneyIndicator/Group/Coins_PlusIcon").Anim("CoinsPlusPulse");
        gui.With<GuiMoneyIndicator>();
        // A single panel is shared by the coin and heart plus buttons.
        IngameTransactionPanel transactions = TransactionShop();
        foreach (string icon in new[] { "Coins_PlusIcon", "HealthIcon" })
        {
            GameObject plus = gui.At("MoneyIndicator/Group/" + icon);
            // The icons already exist from the labels and animations above, so At finds them again
            // and the BuyButton goes on those objects.
            BuyButton buy = plus.With<BuyButton>(b =>
            {
                b.TransactionPanel = transactions;
                b.TransactionType = icon == "HealthIcon" ? IngameTransactionPanel.ETransaction.BuyHearts : IngameTransactionPanel.ETransaction.BuyCoins;
            });
            // Control finds the same icon object and adds a collider plus a UIButton that calls
            // OnTap on the BuyButton just made.
            gui.Control<UIButton>("MoneyIndicator/Group/" + icon, buy, "OnTap").gameObject.layer = Layer("GUI");
            // The heart's plus sits at x 300 and the coins' at x 420, both on the top row at y
            // 330.
            plus.transform.localPosition = new Vector3(icon == "HealthIcon" ? 300 : 420, 330, 10);
        }

        gui.At("AirStrikeDrag");
        gui.At("NukeDrag");
        gui.With<GuiBuyTurret>(b =>
        {
            b.ArrowTemplate = Engine.Prefab(() =>
            {
                GameObject a = new GameObject("PlaceArrow");
                // Red and green circles and range indicators as empty children.
                foreach (string n in new[] { "Circle3d_Red", "Circle3d_Green", "RangeIndicator_Red", "RangeIndicator_Green" }) a.At(n);
                return a;
            }).transform;
            b.FloatingText = FloatingText();
            b.lockIcon = Engine.Prefab(() => { GameObject l = new GameObject("LockIcon"); l.With<MeshRenderer>(); return l; }).transform;
        });

        GameObject question = gui.At("TowerContextMenu/Question");
        gui.Control<UIButton>("TowerContextMenu/Question/YesBtn");
        gui.Control<UIButton>("TowerContextMenu/Question/NoBtn");
        // The question with its yes and no buttons lives under TowerContextMenu beside the
        // selection script.
        gui.With<GuiTowerSelection>(t =>
        {
            t.ContextMenuPrefab = ContextMenu();
            t.FloatingText = FloatingText();
            t.RangeIndicatorDummy = Engine.Prefab(() =>
            {
                GameObject r = new GameObject("RangeIndicator");
                r.Anim("RangeShow", "RangeHide");
                r.With<RealTimeAnimation>();
                r.With<MeshRenderer>();
                r.With<RangeIndicatorBehaviour>();
                return r;
            }).transform;
            // Turrets are selected; a tapped attacker or obstacle becomes the turrets' forced target.
            t.selectableLayers = 1 << Layer("Defenders") | 1 << Layer("Attackers") | 1 << Layer("Airborne") | 1 << Layer("Obstacles");
            t.screenMargins = new RectOffset(10, 10, 10, 10);
            t.switchMargins = new RectOffset(50, 50, 50, 50);
        });

        // A local helper that makes a time-control button on the GUI layer at y -300; callers
        // place the buttons 50 apart, from -480 to -280.
        UIButton Time(string name, float x) { UIButton b = gui.Control<UIButton>("LeftBottom/TimeControlGroup/" + name); b.gameObject.layer = Layer("GUI"); b.transform.localPosition = new Vector3(x, -300, 10); return b; }
        gui.At("LeftBottom/TimeControlGroup/PausedIcon").With<PackedSprite>();
        gui.With<GuiTimeControl>(t =>
        {
            t.m_PlayButton = Time("PlayBtn", -480);
            t.m_PauseButton = Time("PauseBtn", -430);
            t.m_ForwardButton = Time("ForwardBtn", -380);
            t.m_OptionsButton = Time("OptionsBtn", -330);
            t.m_KillAll = Time("KillAllBtn", -280);
            t.m_PausedText = gui.Label("LeftBottom/TimeControlGroup/PausedText", "Paused");
            // Two speed factors with two sounds, listed in the same order.
            t.SpeedFactors = new System.Collections.Generic.List<float> { 1f, 2f };
            t.SpeedFactorSounds = new[] { new AudioClip { name = "x1" }, new AudioClip { name = "x2" } };
            // Each call here builds its own panel.
            t.m_PauseMenu = PauseMenu();
            t.m_QuitPrompt = QuitPrompt();
        });

        GameObject powerups = gui.At("Powerups");
        powerups.transform.localPosition = new Vector3(450, 0, 10);
        // A column of slots down the right edge, each with its count, its empty (buy) button, and
        // beside it the icon with the time left while the power works.
        foreach (EPowerupType type in Enum.GetValues(typeof(EPowerupType)))
        {
            // Each slot is 80 below the one before: an enum value of 0 gives y 250, and a value of
            // 2 gives 90.
            float y = 250 - 80 * (int) type;
            powerups.At(type.ToString()).transform.localPosition = new Vector3(0, y, 0);
            // The button and its disabled version are children of the slot made on the line above.
            UIButton b = powerups.Control<UIButton>(type + "/Button");
            b.gameObject.layer = Layer("GUI");
            b.gameObject.Label("Text").gameObject.With<MeshRenderer>();
            UIButton disabled = powerups.Control<UIButton>(type + "/ButtonDisabled");
            disabled.gameObject.layer = Layer("GUI");
            disabled.gameObject.At("PlusIcon").With<MeshRenderer>();
            // The icon is a sibling of the slot at the same y but 90 to the left, not a child of
            // it.
            GameObject icon = powerups.At(type + "Icon");
            icon.transform.localPosition = new Vector3(-90, y, 0);
            icon.Label("Text");
            icon.With<AudioSource>();
        }
        powerups.With<ManualSlidePanel>();
        powerups.With<GuiPowerupsManager>(p =>
        {
            p.HeroismFistFX = Engine.Prefab(() => { GameObject f = new GameObject("HeroismFist"); f.With<ParticleEmitter>(); f.With<FistParticleAnimator>(); return f; }).transform;
            p.HeroismSparksFX = Engine.Prefab(() => { GameObject f = new GameObject("HeroismSparks"); f.With<ParticleEmitter>(); f.With<HeroismSparksParticleSpawner>(); return f; }).transform;
            p.m_SlowAllPowerup.Strength = 0.5f;
            p.InfoPanelPrefab = PowerupShop();
            // Returns the Recycling component, which is removed when a scene loads.
            p.SlowAllIconFX = Engine.Prefab(() => { GameObject i = new GameObject("SlowIcon"); i.With<SlowAllIconBehaviour>(); return i.With<Recycling>(r => r.destroyOnLoad = true).gameObject; }).GetComponent<Recycling>();
            p.TeleporterPrefab = Engine.Prefab(() => { GameObject t = new GameObject("Teleporter"); t.At("teleport").With<ParticleSystem>(); return t.With<Teleporter>().gameObject; }).transform;
            p.TeleportedUnitysCount = 3;
            p.TeleportationDistance = 0.3f;
        });
        return gui;
    }

    /// The panel that sells a power-up for credits when none is left.
    static PowerupInfoPanel PowerupShop()
    {
        return Engine.Prefab(() =>
        {
            GameObject p = new GameObject("PowerupInfoPanel");
            p.transform.position = new Vector3(1000, 80, 1000);
            p.With<UIPanel>();
            // A local helper that forwards to ShopButton on this panel.
            UIButton Buy(string name, float x) { return ShopButton(p, name, x); }
            p.With<PowerupInfoPanel>(i =>
            {
                i.Header = p.Label("Header");
                i.Description = p.Label("Description");
                i.PlayerBallance = p.Label("Balance");
                i.BuyCost = p.Label("Cost");
                i.BuyButton1 = Buy("BuyOneBtn", -100);
                i.BuyButton3 = Buy("BuyThreeBtn", 0);
                i.BuyButton5 = Buy("BuyFiveBtn", 100);
                i.BackButton = Buy("BackBtn", 0);
                // The back button is made at x 0 beside BuyThreeBtn and then moved to z -100.
                i.BackButton.transform.localPosition = new Vector3(0, 0, -100);
                // One icon transform per power-up name, in the enum's order.
                i.IconsList = Enum.GetNames(typeof(EPowerupType)).Select(n => p.At("Icons/" + n).transform).ToArray();
                // An empty panel prefab whose UIPanel is returned.
                i.GetMorePrefab = Engine.Prefab(() => { GameObject g = new GameObject("GetMoreCredits"); return g.With<UIPanel>().gameObject; }).GetComponent<UIPanel>();
            });
            return p;
        }).GetComponent<PowerupInfoPanel>();
    }

    /// The dialog of the shop bar's purchase buttons: what is bought, its cost and the balance in
    /// credits, and the buy, cancel and get-more buttons.
    static Transform PurchaseDialog()
    {
        return Engine.Prefab(() =>
        {
            GameObject d = new GameObject("PurchaseDialog");
            d.transform.position = new Vector3(1000, 80, 1000);
            // Each label is made from its name at the dialog's root.
            foreach (string label in new[] { "Header", "CostLabel", "CreditsLabel" }) d.Label(label);
            ShopButton(d, "BuyBtn", -100);
            ShopButton(d, "CancelBtn", 100);
            // The get-more button is made at x 0 and then moved 100 below the other two.
            ShopButton(d, "GetMoreBtn", 0).transform.localPosition = new Vector3(0, -100, 0);
            return d;
        }).transform;
    }

    /// The panel that sells coins or survivors for credits during a level.
    static IngameTransactionPanel TransactionShop()
    {
        return Engine.Prefab(() =>
        {
            GameObject p = new GameObject("TransactionPanel");
            p.transform.position = new Vector3(1000, 80, 1000);
            return p.With<IngameTransactionPanel>(t =>
            {
                t.Header = p.Label("Header");
                t.Description = p.Label("Description");
                t.PlayerBallance = p.Label("Balance");
                // Three offer buttons named Offer0 to Offer2, at x -100, 0 and 100.
                t.BuyButtons = Enumerable.Range(0, 3).Select(i => ShopButton(p, "Offer" + i, -100 + 100 * i)).ToArray();
                t.BackButton = p.Control<UIButton>("CloseBtn");
                t.BackButton.gameObject.layer = Layer("GUI");
                t.BackButton.transform.localPosition = new Vector3(0, -100, 0);
                t.IconsList = new[] { p.At("Icons/Coins").transform, p.At("Icons/Heart").transform };
                // Offer takes the cost first and the quantity second, so the first coin offer
                // costs 5 for 100 coins.
                t.CoinsCost = new[] { Offer(5, 100), Offer(10, 250), Offer(20, 600) };
                // The heart offers cost 5, 10 and 20 for 1, 3 and 7.
                t.HearsCost = new[] { Offer(5, 1), Offer(10, 3), Offer(20, 7) };
            }).gameObject;
        }).GetComponent<IngameTransactionPanel>();
    }

    /// A buy button of a shop panel, with its text and its price in credits.
    static UIButton ShopButton(GameObject panel, string name, float x)
    {
        // Control adds the collider and a button with no target, so the panel's script wires it.
        UIButton b = panel.Control<UIButton>(name);
        b.gameObject.layer = Layer("GUI");
        b.transform.localPosition = new Vector3(x, 0, 0);
        // The button's own text is its control_text label, and the CreditsCost label below shows
        // the price.
        b.spriteText = b.gameObject.Label("control_text");
        b.gameObject.Label("CreditsCost");
        return b;
    }

    static IngameTransactionPanel.Offer Offer(int cost, int quantity)
    {
        return new IngameTransactionPanel.Offer { cost = cost, quantity = quantity };
    }

    static Recycling FloatingText()
    {
        return Engine.Prefab(() =>
        {
            GameObject f = new GameObject("FloatingText");
            f.Label("Text");
            f.Anim("FloatingTextFly");
            // autoReturnToPool is set on the text's Recycling component.
            return f.With<Recycling>(r => r.autoReturnToPool = true).gameObject;
        }).GetComponent<Recycling>();
    }

    /// The tower context menu: four submenus, each with a sell and an upgrade button.
    static Recycling ContextMenu()
    {
        return Engine.Prefab(() =>
        {
            GameObject m = new GameObject("TowerContextMenu");
            m.transform.position = new Vector3(1000, 90, 1000);
            // The same sell and upgrade buttons, cost labels and level label are made for each of
            // the four sides.
            foreach (string side in new[] { "TowerContextMenuTop", "TowerContextMenuBottom", "TowerContextMenuLeft", "TowerContextMenuRight" })
            {
                m.Control<UIButton>(side + "/SellButton").gameObject.layer = Layer("GUI");
                m.Label(side + "/SellButton/SellCostLabel");
                m.Control<UIButton>(side + "/UpgradeButton").gameObject.layer = Layer("GUI");
                m.Label(side + "/UpgradeButton/UpgradeCostLabel");
                m.Label(side + "/UpgradeButton/Level");
                // Each side has its own show and hide clips.
                m.At(side).Anim("ButtonShow", "ButtonHide");
            }
            return m.With<Recycling>(r => r.destroyOnLoad = true).gameObject;
        }).GetComponent<Recycling>();
    }

    static UIPanel PauseMenu()
    {
        return Engine.Prefab(() =>
        {
            GameObject p = new GameObject("PauseMenu");
            p.Label("DebugLevelName");
            // Three buttons on the GUI layer with no target set.
            foreach (string n in new[] { "Resume", "Restart", "Quit" }) p.Control<UIButton>(n).gameObject.layer = Layer("GUI");
            // The show clip and RealTimeAnimation are on the same object.
            p.Anim("PauseMenuShow");
            p.With<RealTimeAnimation>();
            return p.With<UIPanel>().gameObject;
        }).GetComponent<UIPanel>();
    }

    static UIPanel QuitPrompt()
    {
        return Engine.Prefab(() =>
        {
            GameObject p = new GameObject("QuitPrompt");
            p.Label("Prompt");
            UIBtnLoadScene yes = p.Control<UIBtnLoadScene>("Yes");
            yes.gameObject.layer = Layer("GUI");
            // Yes loads the "gameMenu" scene.
            yes.scene = "gameMenu";
            yes.gameObject.With<UISwitchPanel>();
            p.Control<UIButton>("No").gameObject.layer = Layer("GUI");
            return p.With<UIPanel>().gameObject;
        }).GetComponent<UIPanel>();
    }

    /// The power-up minigames: air strike, freeze and electrocute, each with its HUD.
    static void Minigames(GameObject gui)
    {
        // A local helper that builds a minigame HUD prefab. It holds the given counter labels, an
        // instructions label, and a cancel button at the top right (450, 330) on the GUI layer.
        Transform Hud(string name, params string[] labels)
        {
            return Engine.Prefab(() =>
            {
                GameObject h = new GameObject(name);
                foreach (string l in labels) h.Label(l);
                h.Label("Instructions/Instructions");
                UIButton3D cancel = h.Control<UIButton3D>("Group/CancelBtn");
                cancel.gameObject.layer = Layer("GUI");
                cancel.transform.localPosition = new Vector3(450, 330, 10);
                h.At("Group/CancelBtn/X");
                return h;
            }).transform;
        }
        Build.Go("AirStrike").With<GuiAirStrikeGameplay>(a =>
        {
            a.AirStrikeHudPrefab = Hud("AirStrikeHud", "Counter/TimeCounter", "Counter/RocketCounter");
            // Air strikes hit only the terrain layer, while freeze and electrocute hit the
            // Attackers layer.
            a.HitLayer = 1 << Layer("Terrain");
            a.Projectile = Rocket();
        });
        Build.Go("Freeze").With<GuiFreezeZombieGameplay>(f =>
        {
            f.FreezeHudPrefab = Hud("FreezeHud", "Group/TimeCounter");
            // The iceblock's script is given the ParticleEmitter on its own object.
            f.IceblockPrefab = Engine.Prefab(() => { GameObject i = new GameObject("Iceblock"); i.With<ParticleEmitter>(); i.With<IceblockBehaviour>(b => b.Emitter = i.GetComponent<ParticleEmitter>()); return i; }).transform;
            f.HitLayer = 1 << Layer("Attackers");
        });
        // The AudioSource is added before the gameplay script, on the same object.
        Build.Go("Electrocute").With<AudioSource>().gameObject.With<GuiElectrocuteGameplay>(e =>
        {
            e.HudPrefab = Hud("ElectrocuteHud", "Group/TimeCounter");
            e.crossHair = Engine.Prefab(() => new GameObject("CrossHair")).transform;
            e.ElectrifiedFX = Engine.Prefab(() => new GameObject("Electrified").With<ParticleEmitter>().gameObject).transform;
            e.HitLayer = 1 << Layer("Attackers");
            e.LightningPrefab = Lightning().transform;
        });
    }

    /// A shot that flies to its target and hurts it; kind adds what else it does there, and one
    /// with no kind goes back to its pool on the hit.
    static KineticBehaviour Bullet(string name, Action<GameObject> kind = null)
    {
        return Engine.Prefab(() =>
        {
            GameObject b = new GameObject(name);
            b.layer = Layer("Projectiles");
            b.With<KineticBehaviour>();
            // Shots target attackers, airborne units and obstacles, the same layers that tower
            // selection accepts for forced targets.
            b.With<ProjectileBehaviour>(p => p.targetLayer = 1 << Layer("Attackers") | 1 << Layer("Airborne") | 1 << Layer("Obstacles"));
            // Only a bullet with no kind gets ReturnToPoolOnCollision; otherwise kind alone
            // decides what happens on a hit.
            if (kind == null) b.With<ReturnToPoolOnCollision>();
            else kind(b);
            // Every bullet is given a Recycling component that is removed when a scene loads.
            b.With<Recycling>(r => r.destroyOnLoad = true);
            return b;
        }).GetComponent<KineticBehaviour>();
    }
}
