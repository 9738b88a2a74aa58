using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// Where the level's grid starts and how big a cell is.
    public const float Cell = 2f;
    public static readonly Vector3[] PathPoints = { new Vector3(-2, 0, 9), new Vector3(11, 0, 9), new Vector3(11, 0, 5), new Vector3(26, 0, 5) };

    static int Layer(string name) { return LayerMask.NameToLayer(name); }

    /// A plainly built level: grid, terrain, a waypoint path to the survivors' gate, the spawner and
    /// its waves, the player, the shop and its turrets, and the in-level GUI.
    static void Level(Level info)
    {
        bool survival = info.LevelName.EndsWith("_sur");
        GameObject controller = Build.Go("Controller").Tagged("MainCamera").Place(12, 26, -6);
        controller.transform.rotation = Quaternion.Euler(60, 0, 0);
        controller.With<Camera>(c => { c.fieldOfView = 60; c.depth = 0; c.cullingMask = ~(1 << Layer("GUI")); });
        controller.With<AudioListener>();
        controller.With<CameraZoomWheelControl>(z => { z.minAltitude = 10; z.maxAltitude = 40; });
        controller.With<CameraKeepTerrainInView>(k => { k.left = 0.5f; k.right = 0.5f; k.top = 0.5f; k.bottom = 0.5f; });
        controller.With<GuiGameCameraControl>();

        GameObject terrain = Build.Go("FlatTerrain");
        terrain.layer = Layer("Terrain");
        terrain.With<FlatTerrain>();
        terrain.With<BoxCollider>(b => { b.center = new Vector3(12, -0.05f, 10); b.size = new Vector3(60, 0.1f, 50); });

        Build.Go("Grid").Place(0, 0, 0).With<Grid>(g =>
        {
            g.transform.localScale = new Vector3(Cell, 1, Cell);
            g.cols = 12;
            g.rows = 10;
            g.collisionMask = 1 << Layer("Obstacles") | 1 << Layer("Defenders");
            g.PlaceTemplate = Engine.Prefab(() => new GameObject("PlaceIndicator")).transform;
        });

        WayPoint start = Path("Ground", PathPoints, 0.8f).Tagged("StartGround").GetComponent<WayPoint>();
        WayPoint flyingStart = Path("Flying", new[] { new Vector3(-2, 3, 15), new Vector3(26, 3, 5) }, 0).Tagged("StartFlying").GetComponent<WayPoint>();
        // The path's arrows show while the level's intro plays.
        controller.With<PathHelperGenerator>(p =>
        {
            p.HelperArrow = Engine.Prefab(() => new GameObject("PathArrow").With<PathHelperArrow>().gameObject).transform;
            p.enabled = false;
        });
        GameObject gate = Build.Go("Gate").Tagged("Gate").Place(PathPoints[PathPoints.Length - 1].x, 0, PathPoints[PathPoints.Length - 1].z);
        gate.Anim("reveal");
        gate.With<RevealAnimator>();
        if (info.LevelName == "level02")
        {
            GameObject intro = Build.Go("IntroAnim").Place(-2, 15, 4);
            intro.With<Camera>(c => { c.depth = 1; c.enabled = false; });
            intro.Anim("flyover").playAutomatically = true;
            intro.With<IntroControl>();
        }

        // A crate the turrets can be forced onto, and a scarecrow that pays for being tapped.
        // In level07, whose guide builds the star gun, the crate stands behind the gun's cell.
        GameObject crate = Obstacle("Crate", info.LevelName == "level07" ? new Vector3(15, 0, 11) : new Vector3(5, 0, 15));
        GameObject scarecrow = Build.Go("Scarecrow").Place(19, 0, 15);
        scarecrow.With<BoxCollider>(b => { b.center = new Vector3(0, 1, 0); b.size = new Vector3(1, 2, 1); });
        scarecrow.With<SceneClickableObject>(c => { c.TapCount = 3; c.TapMoneyCount = 1; c.FinalMoneyCount = 10; c.DestroyImmediatly = true; });

        Movement zombie = Zombie("Zombie", "Attackers", 40, 2.5);
        Movement bat = Zombie("Bat", "Airborne", 20, 3);
        CoinPrefab = Coin();
        Collectable[] powerupDrops = Enum.GetValues(typeof(EPowerupType)).Cast<EPowerupType>().Select(PowerupDrop).ToArray();
        Build.Go("Player").With<Player>(p =>
        {
            p.money = 200;
            p.health = 10;
            p.sellSfx = new AudioClip { name = "sell" };
        });
        Build.Go("AttackerSpawner").With<AttackerSpawner>(s =>
        {
            s.autoPause = false;
            s.hardcodedWaveDelay = 3;
            s.waveDelay = 3;
            s.gap = 0.8f;
            // A campaign night's waves hold 4, 6 and 8 zombies: more than the survivors' 10 lives, if nothing stops them.
            if (survival)
                s.waveGenerator = EndlessWaves(zombie, bat);
            else
                s.fixedWaves = Enumerable.Range(1, info.WavesCount).Select(n => new Wave
                {
                    items = Enumerable.Range(0, 2 * n + 2).Select(k => new WaveItem { delay = 1f, attacker = zombie }).ToArray(),
                }).ToArray();
            // A rushed wave drops a coin for each second left on its countdown.
            s.rushReward = CoinPrefab.gameObject;
            s.rushButtonSound = new AudioClip { name = "rush" };
        });
        Build.Go("BuyTurret").With<BuyTurret>(b =>
        {
            b.Set("guns", info.LevelGunPool);
            b.levelInfo = Assets.Levels;
            b.maxTurretsOnLevel = 10;
            b.maxSnareOnLevel = 5;
            b.floatingText = FloatingText();
        }).gameObject.With<PlaceTurret>();
        Build.Go("PointerManager").With<PointerManager>();
        Build.Go("RealTimeKeeper").With<RealTimeKeeper>();
        Build.Go("CollectionManager").With<CollectionManager>(c =>
            c.collectables = new[] { new Droppable { item = CoinPrefab.gameObject, probability = 0.3f, period = 0 } }
                .Concat(powerupDrops.Select(p => new Droppable { item = p.gameObject, probability = 0.04f, period = 0 })).ToArray());
        Build.Go("ClickableSceneObjectsManager").With<ClickableSceneObjectsManager>();
        Achievements();
        Build.Go("ObstackleIndicator").With<ObstackleIndicator>(o => o.indicator = Engine.Prefab(() => new GameObject("TargetArrow").With<MeshRenderer>().gameObject));

        GameObject control = Build.Go("GameControl");
        GameObject gui = Gui(control.transform);
        // The level's music, and another for its last wave.
        AudioClip music = new AudioClip { name = "music", length = 120 };
        control.At("MusicPlayer").With<AudioSource>(a => { a.clip = music; a.loop = true; });
        control.At("MusicPlayer").With<AudioStreaming>(a =>
        {
            a.clip = music;
            a.waveMusic = new[] { new WaveMusic { wave = Math.Max(1, info.WavesCount - 1), clip = new AudioClip { name = "final wave", length = 120 } } };
        });
        control.With<GameControl>(g =>
        {
            g.summaryScreen = SummaryScreen();
            g.winAudioClip = new AudioClip { name = "win" };
            g.loseAudioClip = new AudioClip { name = "lose" };
            g.starSound = new AudioClip { name = "star" };
            g.leaderboard = info.Leaderboard;
            g.rateThisApp = RatePrompt();
        });
        Minigames(gui);
        // The guide: on the camera, which its scripted tutorial moves to the obstacle and back.
        controller.With<TutorialColectableDropper>(d =>
        {
            d.items = powerupDrops;
            d.posToDrop = new Vector3(9, 0, 7);
            d.spread = 2;
        });
        controller.With<GuiTutorialManager>(t =>
        {
            // The scripted tutorial: building, upgrading and the obstacle in level01, the power-ups'
            // drop and the rush in level02, the star gun and the crate behind it in level07.
            if (info.LevelName == "level01") t.TutorialCoroutineToRun = "PlayTutorialSequence1";
            if (info.LevelName == "level07") t.TutorialCoroutineToRun = "PlayTutorialSequence6";
            t.WaveTutorials = info.LevelName == "level01" ? new[] { WaveTutorial(1, 2), WaveTutorial(2, 3) }
                : info.LevelName == "level02" ? new[] { WaveTutorial(1, 4), WaveTutorial(2, 5) }
                : info.LevelName == "level07" ? new[] { WaveTutorial(1, 7) } : new GuiTutorialManager.WaveTutorialInfo[0];
            t.TutorialArrows = TutorialArrows(gui);
            t.PlacePointerPrefab = Engine.Prefab(() => new GameObject("PlacePointer").With<MeshRenderer>().gameObject).transform;
            t.PointerPrefab = Engine.Prefab(() => new GameObject("Pointer").With<MeshRenderer>().gameObject).transform;
            t.ObstackleToKill = crate.transform;
            t.TutorialIconDialog = TutorialDialog();
            t.electroPowerHint = new GuiTutorialManager.CustomTutorialPhase { TextToDisplay = "Electrocute: press where the zombies walk and drag the storm after them." };
            t.freezePowerHint = new GuiTutorialManager.CustomTutorialPhase { TextToDisplay = "Freeze: tap a zombie to lock it in ice." };
            t.heroPowerHint = new GuiTutorialManager.CustomTutorialPhase { TextToDisplay = "Heroism: your towers fire harder and faster for a while." };
            t.slowPowerHint = new GuiTutorialManager.CustomTutorialPhase { TextToDisplay = "Slow: every zombie walks slower for a while." };
            t.teleportPowerHint = new GuiTutorialManager.CustomTutorialPhase { TextToDisplay = "Teleport: the zombies are thrown back along their path." };
            // The level that brings in the tesla gun opens with a hint on it.
            if (info.LevelName == "level02")
                t.CustomSequence = new[] { new GuiTutorialManager.CustomTutorialPhase { TextToDisplay = "The tesla gun zaps several zombies at once.", IconToDisplay = GuiTutorialManager.CustomTutorialPhase.EIcon.Tesla } };
        });
    }

    static GuiTutorialManager.WaveTutorialInfo WaveTutorial(int wave, int sequence)
    {
        return new GuiTutorialManager.WaveTutorialInfo { wave_number = wave, tutorial_coroutine = "PlayTutorialSequence" + sequence };
    }

    /// The scripted tutorial's arrows over the GUI, each flying in to what it shows and then
    /// showing its text; the upgrade arrow follows the tower menu's button.
    static TutorialArrow[] TutorialArrows(GameObject gui)
    {
        (string name, string text, float x, float y)[] arrows =
        {
            ("Mices", "Survivors", 400, 250), ("Money", "Coins", 360, 280), ("Powers", "Powers", 380, 150),
            ("Towers", "Towers", -250, -250), ("Select", "Tap a tower", -250, -250), ("Upgrade", "Upgrade", 0, 0), ("Rush", "Rush!", 0, 250),
        };
        return arrows.Select(a =>
        {
            GameObject arrow = gui.At("TutorialArrows/TutorialArrow_" + a.name);
            arrow.transform.localPosition = new Vector3(a.x, a.y, 5);
            arrow.At("Arrow");
            arrow.Label("Text", a.text).gameObject.Anim("TextShow");
            return arrow.With<TutorialArrow>(t =>
            {
                t.StartingPosition = arrow.transform.position + new Vector3(150, 150, 0);
                t.TextObject = arrow.transform.Find("Text").GetComponent<SpriteText>();
                t.ArrowObject = arrow.transform.Find("Arrow");
            });
        }).ToArray();
    }

    /// The prompt to rate the game after a won later level: review (in the store), later or never.
    static RateThisApp RatePrompt()
    {
        return Engine.Prefab(() =>
        {
            GameObject p = new GameObject("RateThisApp");
            p.transform.position = new Vector3(1000, 80, 990);
            p.With<UIPanel>();
            RateThisApp rate = p.With<RateThisApp>();
            string[] answers = { "Review", "Later", "Never" };
            for (int i = 0; i < answers.Length; i++)
            {
                UIButton answer = ShopButton(p, answers[i] + "Btn", -100 + 100 * i);
                answer.scriptWithMethodToInvoke = rate;
                answer.methodToInvoke = answers[i];
            }
            return p;
        }).GetComponent<RateThisApp>();
    }

    /// The guide's dialog: typed text, an icon per turret kind, and the button that closes it.
    static Transform TutorialDialog()
    {
        return Engine.Prefab(() =>
        {
            GameObject d = new GameObject("TutorialDialogIcon");
            d.transform.position = new Vector3(1000, 100, 1010);
            d.With<BoxCollider>(b => b.size = new Vector3(600, 200, 1)).gameObject.layer = Layer("GUI");
            d.Label("Label");
            d.Label("LabelLong");
            foreach (string icon in Enum.GetNames(typeof(GuiTutorialManager.CustomTutorialPhase.EIcon)))
            {
                d.At(icon + "_icon").With<PackedSprite>();
                d.At(icon + "_icon").With<ActivableElement>();
            }
            UIButton3D button = d.Control<UIButton3D>("TutorialButton");
            button.gameObject.layer = Layer("GUI");
            Animation anim = d.Anim("Show", "Hide", "TutorialDialogIdle");
            d.With<RealTimeAnimation>();
            d.With<GuiTutorialDialog>(g =>
            {
                g.m_Button = button;
                g.TapText = d.At("TapText").transform;
                g.ShowAnim = anim.clips[0];
                g.HideAnim = anim.clips[1];
                g.MumblingSounds = new[] { new AudioClip { name = "mumble" } };
            });
            return d;
        }).transform;
    }

    /// A path of waypoints through the points, each linked to the next; the first one is returned.
    static GameObject Path(string name, Vector3[] points, float width)
    {
        GameObject root = Build.Go(name + "Path");
        WayPoint next = null;
        for (int i = points.Length - 1; i >= 0; i--)
        {
            GameObject p = root.At(name + i);
            p.transform.position = points[i];
            WayPoint wp = p.With<WayPoint>(w => w.width = width);
            wp.next = next;
            next = wp;
        }
        return next.gameObject;
    }

    /// An attacker: it walks its path under its own health bar, takes damage, counts as a kill and
    /// is removed after its death; kind adds what else it is (a carrier, a boss).
    static Movement Zombie(string name, string layer, double health, double speed, Action<GameObject> kind = null)
    {
        return Engine.Prefab(() =>
        {
            GameObject z = new GameObject(name).Tagged("Attacker");
            z.layer = Layer(layer);
            // Attackers are found by tag (Geometry), so their collider, kept for its bounds, takes no part in physics queries.
            z.With<SphereCollider>(c => { c.center = new Vector3(0, 0.9f, 0); c.radius = 0.6f; c.isTrigger = true; c.enabled = false; });
            z.With<Rigidbody>(r => r.isKinematic = true);
            z.At("Model").Anim("walk", "death");
            Damageable(z, health, 10, 0.6f);
            z.GetComponent<DamageReceiver>().frozenMaterial = new Material { name = "Frozen" };
            z.With<EventSource>(e => e.tags = new[] { "Zombie" });
            z.With<CollectableDropper>(c => { c.probability = 0.02f; c.items = new[] { Heart() }; });
            kind?.Invoke(z);
            return z.With<Movement>(m => { m.maxSpeed = speed; m.healthPenalty = 1; }).gameObject;
        }).GetComponent<Movement>();
    }

    /// What zombies and obstacles share: a body at the given radius, health and its bar, the
    /// reward for a kill, the player's forced targeting, and the death that removes it.
    static void Damageable(GameObject go, double health, int value, float radius)
    {
        go.With<Geometry>(g => { g.localCenter = new Vector3(0, 0.9f, 0); g.radius = radius; });
        go.At("Model").With<MeshRenderer>();
        go.At("HealthBar/Indicator").With<UIProgressBar>();
        go.With<DamageReceiver>(d =>
        {
            d.health = health;
            d.value = value;
            d.Set("healthBar", go.At("HealthBar").With<HealthBar>());
        });
        go.With<ForceTarget>(f => f.arrowOffset = new Vector3(0, 2, 0));
        go.With<KillAnimation>(k => { k.destroyDelayMin = 0.5f; k.destroyDelayMax = 1f; });
    }

    /// An obstacle on the grid: its cell takes no turret until it is destroyed, which pays and
    /// counts in the score.
    static GameObject Obstacle(string name, Vector3 at)
    {
        GameObject o = Build.Go(name).Tagged("Obstackle").Place(at.x, 0, at.z);
        o.layer = Layer("Obstacles");
        o.With<BoxCollider>(b => { b.center = new Vector3(0, 0.9f, 0); b.size = new Vector3(1.5f, 1.8f, 1.5f); });
        o.At("Model").Anim("death");
        Damageable(o, 60, 20, 0.9f);
        return o;
    }

    static Collectable CoinPrefab;

    /// A coin a killed zombie may drop: it falls, lands, and pays when the player picks it up.
    static Collectable Coin()
    {
        return Pickup("Coin", 5, c => c.With<Recycling>(r => r.destroyOnLoad = true));
    }

    /// A heart that a killed zombie may drop: picked up, it gives the survivors one health back,
    /// and its sprite flies to the health counter.
    static Collectable Heart()
    {
        return Pickup("Heart", 0, h =>
        {
            h.With<CollectableHealth>(c => c.amount = 1);
            h.With<Collectable>(k => k.sprite = Sprite("HeartPickup", s => s.With<SpriteFlyTowardsOther>(f => f.animTarget = "MoneyIndicator/Group/HealthIcon")));
        });
    }

    /// A power-up that a killed zombie may drop: picked up, its icon flies to the power's slot and
    /// adds one to it (CollectablePowerup).
    static Collectable PowerupDrop(EPowerupType type)
    {
        return Pickup(type + "Drop", 0, d => d.With<Collectable>(k => k.sprite = Sprite(type + "Pickup", icon =>
            icon.Tagged("CollectablePowerup").With<CollectablePowerup>(p => p.PowerupType = type))));
    }

    /// The sprite that a picked-up drop shows on the GUI camera; kind adds where it goes.
    static PackedSprite Sprite(string name, Action<GameObject> kind)
    {
        return Engine.Prefab(() =>
        {
            GameObject sprite = new GameObject(name);
            kind(sprite);
            return sprite.With<PackedSprite>().gameObject;
        }).GetComponent<PackedSprite>();
    }

    /// A pickup that falls where a zombie died and is collected by a swipe over it; kind adds what
    /// the pickup is. It shows its amount, or flies its sprite where it goes.
    static Collectable Pickup(string name, int cash, Action<GameObject> kind)
    {
        return Engine.Prefab(() =>
        {
            GameObject c = new GameObject(name);
            c.layer = Layer("Collectables");
            c.At("Group").With<MeshRenderer>();
            c.With<SphereCollider>(s => s.radius = 0.8f);
            kind(c);
            return c.With<Collectable>(k =>
            {
                k.cashAmount = cash;
                k.floatingText = k.sprite == null ? FloatingText() : null;
                k.timeOut = 10;
            }).gameObject;
        }).GetComponent<Collectable>();
    }

    /// The survival level's endless waves (a size of 0): zombies and bats, from wave 10 the
    /// carriers whose crew jumps off when they die, and a boss every tenth wave.
    static FiniteGenerator EndlessWaves(Movement zombie, Movement bat)
    {
        FiniteGenerator g = ScriptableObject.CreateInstance<FiniteGenerator>();
        g.size = 0;
        g.attackerChoice = ScriptableObject.CreateInstance<AttackerChoice>();
        g.attackerChoice.groundUnits = new[] { zombie, Zombie("Runner", "Attackers", 20, 4) };
        g.attackerChoice.airborneUnits = new[] { bat };
        g.attackerChoice.carrierUnits = new[] { Zombie("Carrier", "Attackers", 60, 2, c => c.With<Carrier>()).GetComponent<Carrier>() };
        g.attackerChoice.bossUnits = new[] { Zombie("Boss", "Attackers", 400, 1.5, b => b.With<DeathFocus>()) };
        return g;
    }

    /// The summary screen shown when the level ends: result, score, stars and the next and replay buttons.
    static GameObject SummaryScreen()
    {
        return Engine.Prefab(() =>
        {
            GameObject s = new GameObject("SummaryScreen");
            s.transform.position = new Vector3(2000, 90, 1000);
            foreach (string n in new[] { "Background_Win", "Background_Loose", "Ribbon_win", "Ribbon_loose", "ImprovedResult" }) s.At(n);
            foreach (string n in new[] { "Puchar_left", "Puchar_right" }) s.At(n).With<MeshRenderer>();
            for (int i = 0; i < 3; i++)
            {
                s.At("Star_" + i).With<MeshRenderer>();
                s.At("Star_" + i).Anim("StarShow");
                s.At("Star_" + i + "_Back").With<MeshRenderer>();
                s.At("Star_" + i + "_Back").Anim("StarShow");
            }
            s.Label("ResultText");
            s.Label("Score");
            s.Label("Score/Waves").gameObject.With<MeshRenderer>();
            s.Label("Score/Scores");
            UIBtnLoadScene next = s.Control<UIBtnLoadScene>("Next");
            next.transform.localPosition = new Vector3(100, 0, -200);
            next.gameObject.Label("control_text");
            s.Control<UIBtnLoadScene>("Replay").transform.localPosition = new Vector3(-100, 0, -200);
            return s;
        });
    }
}
