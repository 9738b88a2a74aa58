/*
 * Drives each power-up through GuiPowerupsManager: a test collects the power-up, uses it, then
 * steps game time and checks the effect on a zombie, a turret or the global speed scale.
 * StartWithAZombie does the shared setup. It loads level03, stops the spawner so only the test's
 * zombie walks the path, and marks each power as already explained so no explanation dialog stops
 * time. The zombie it spawns is kept in the zombie field. The first-use test and the money-shop
 * test load the level directly, because they need an unexplained power or no zombie.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The power-ups of a level: each one used as its button uses it.
/// </summary>
public class PowerupTests : GameTest
{
    /// <summary>
    /// Set only by StartWithAZombie; tests read its position, health and state after stepping time.
    /// </summary>
    Movement zombie;

    void StartWithAZombie()
    {
        StartIn("level03");
        // Stopping the spawner's coroutines keeps waves from adding attackers, so movement and
        // damage checks see only the one zombie.
        AttackerSpawner.instance.StopAllCoroutines();
        // These flags must be set before any power is used. The first-use test shows that an
        // unexplained power pauses time behind a dialog, which would freeze every measurement
        // here.
        foreach (string power in new[] { "Electrocute", "Freeze", "Heroism", "SlowAll", "Teleport" })
            PlayerPrefs.SetInt(power + "Explained", 1);
        zombie = SpawnZombie();
        // 1000 health keeps the zombie alive through turrets and zaps, so its position and health
        // stay measurable.
        zombie.DamageReceiver.health = 1000;
        // Two seconds gets the zombie walking before any baseline is taken.
        Step(2f);
    }

    [Fact]
    public void HeroismBoostsThePlacedTurretsForItsDurationAndUsesOnePowerup()
    {
        StartWithAZombie();
        // Instantiates the machine-gun button's prefab straight at cell (4,3), without going
        // through the purchase.
        Properties turret = (Properties)Object.Instantiate(GameObject.Find("MachineGunBtn").GetComponent<UIRadioBtnNoToggle>().scriptWithMethodToInvoke, Grid.instance.toWorldPos(4, 3), Quaternion.identity);
        Step(Frame);
        // Unboosted damage is the baseline for both the boost and its end.
        float damage = turret.getDamage();
        // The false third argument marks the power-up as picked up rather than bought. The refund
        // checks later in this file and in SessionTests depend on that difference.
        GuiPowerupsManager.Instance.CollectPowerup(EPowerupType.Heroism, 1, false);

        GuiPowerupsManager.Instance.UsePowerup(EPowerupType.Heroism);
        // Heroism multiplies damage by 1.5 and reload time by 0.5. For example, damage 10 becomes
        // 15.
        Assert.Equal(damage * 1.5f, turret.getDamage(), 3);
        Assert.Equal(turret.reloadTime * 0.5f, turret.getReloadTime(), 3);
        // 6.5 seconds outlasts the boost, so damage is back to the baseline.
        Step(6.5f);
        Assert.Equal(damage, turret.getDamage(), 3);
    }

    [Fact]
    public void APowersFirstUseEverIsExplainedWhileTheLevelWaits()
    {
        StartIn("level03");
        // Two are collected so that one remains for the second use, after the first has been
        // explained.
        GuiPowerupsManager.Instance.CollectPowerup(EPowerupType.Heroism, 2, false);
        GuiPowerupsManager.Instance.UsePowerup(EPowerupType.Heroism);
        Run("wait 3");
        // A time scale of 0 shows the level waits while the explanation is up.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("[text] TutorialDialogIcon(Clone)/LabelLong: Heroism: your towers fire harder and faster for a while.", log);

        Run("press TutorialButton", "wait 7");
        Assert.Equal(1f, Time.timeScale);
        // Clearing the log makes the check below see only what the second use produced.
        log.Clear();
        GuiPowerupsManager.Instance.UsePowerup(EPowerupType.Heroism);
        Run("wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain(log, l => l.Contains("TutorialDialogIcon(Clone) shown"));
    }

    [Fact]
    public void SlowAllSlowsEveryAttackerUntilItRunsOut()
    {
        StartWithAZombie();
        GuiPowerupsManager.Instance.CollectPowerup(EPowerupType.SlowAll, 1, false);
        Vector3 a = zombie.transform.position;
        Step(1f);
        // Distance walked in one second at normal speed, the baseline for the slowed step.
        float normal = Vector3.Distance(a, zombie.transform.position);

        // SlowAll acts through the global MovementInterface.speedScale, which affects every
        // attacker at once.
        GuiPowerupsManager.Instance.UsePowerup(EPowerupType.SlowAll);
        Assert.Equal(0.5f, MovementInterface.speedScale);
        a = zombie.transform.position;
        Step(1f);
        // The range 0.4 to 0.55 of the normal distance leaves room for frame stepping around one
        // half. For example, a normal 2.0 units allows 0.8 to 1.1.
        Assert.InRange(Vector3.Distance(a, zombie.transform.position), normal * 0.4f, normal * 0.55f);
        // Ten more seconds outlasts the slowdown, and the scale returns to 1.
        Step(10f);
        Assert.Equal(1f, MovementInterface.speedScale);
    }

    [Fact]
    public void TeleportThrowsTheAttackersBackAlongThePath()
    {
        StartWithAZombie();
        // Four more seconds take the zombie further along the path, so being thrown back shows as
        // a larger distance to the finish.
        Step(4f);
        float left = zombie.getDistanceToFinish();
        GuiPowerupsManager.Instance.CollectPowerup(EPowerupType.Teleport, 1, false);

        GuiPowerupsManager.Instance.UsePowerup(EPowerupType.Teleport);
        // The teleport is not instant: right after use the zombie is mid-teleport, and the
        // distance check comes three seconds later.
        Assert.True(zombie.isTeleporting());
        Step(3f);
        Assert.True(zombie.getDistanceToFinish() > left);
    }

    [Fact]
    public void FreezeLetsThePlayerTapAZombieWhichThenStandsStill()
    {
        StartWithAZombie();
        GuiPowerupsManager.Instance.CollectPowerup(EPowerupType.Freeze, 1, false);
        GuiPowerupsManager.Instance.UsePowerup(EPowerupType.Freeze);
        // Freeze does not act at once. It starts a minigame that waits for the player to tap a
        // zombie.
        Assert.True(GuiFreezeZombieGameplay.Instance.MinigameRunning);

        Run(TapAt(Geometry.GetCenter(zombie.gameObject)));
        Step(0.5f);
        Assert.True(zombie.isFrozen());
        Vector3 at = zombie.transform.position;
        Step(1f);
        Assert.Equal(at, zombie.transform.position);
    }

    [Fact]
    public void ElectrocuteZapsTheZombiesWhereThePlayerPressesUntilItsChargeRunsOut()
    {
        StartWithAZombie();
        GuiPowerupsManager.Instance.CollectPowerup(EPowerupType.Electrocute, 1, false);
        GuiPowerupsManager.Instance.UsePowerup(EPowerupType.Electrocute);
        Assert.True(GuiElectrocuteGameplay.Instance.MinigameRunning);

        double health = zombie.DamageReceiver.health;
        Vector3 screen = Camera.main.WorldToScreenPoint(zombie.transform.position);
        // Invariant culture keeps a decimal point in the script text on any machine. A drag that
        // starts and ends on the zombie's screen point acts as a press held there.
        Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {0} {1}", screen.x, screen.y));
        Step(0.2f);
        Assert.True(zombie.DamageReceiver.health < health);
        Assert.Contains(log, l => l.StartsWith("[analytics] usePowerup") && l.Contains("powerupName=Electrocute"));
        // Ten seconds drain the charge: the minigame ends and no electrified effect object is
        // left.
        Step(10f);
        Assert.False(GuiElectrocuteGameplay.Instance.MinigameRunning);
        Assert.Null(GameObject.Find("Electrified(Clone)"));
    }

    [Fact]
    public void APickedPowerupCostsNoScoreAndOneCancelledBeforeUseComesBackAsPicked()
    {
        StartWithAZombie();
        // PointsLog holds the text of the last score calculation, so comparing it before and after
        // shows any change to the score.
        Player.instance.CalculateScore();
        string score = Player.instance.PointsLog;
        GuiPowerupsManager.Instance.CollectPowerup(EPowerupType.Electrocute, 1, false);
        GuiPowerupsManager.Instance.UsePowerup(EPowerupType.Electrocute);
        GuiElectrocuteGameplay.Instance.Cancel();

        Assert.False(GuiElectrocuteGameplay.Instance.MinigameRunning);
        Player.instance.CalculateScore();
        Assert.Equal(score, Player.instance.PointsLog);
        // The cancelled power-up came back as picked rather than bought, so there is nothing to
        // refund.
        Assert.Equal(0, GuiPowerupsManager.Instance.RefundPowerups());
    }

    [Fact]
    public void TappingAnEmptySlotOnScreenOpensTheShopOfItsPowerWhichSellsSomeForCredits()
    {
        StartWithAZombie();
        Camera gui = GameObject.FindWithTag("GuiCamera").GetComponent<Camera>();
        // Builds one screen point per EPowerupType value, in enum order, so slots can be indexed
        // by the enum's integer value as the next lines do.
        Vector3[] slots = System.Linq.Enumerable.Select((EPowerupType[])System.Enum.GetValues(typeof(EPowerupType)), t => gui.WorldToScreenPoint(GuiPowerupsManager.Instance.GetTargetPosition(t))).ToArray();
        Assert.All(slots, s => { Assert.InRange(s.x, 0, Screen.width); Assert.InRange(s.y, 0, Screen.height); });
        Vector3 freeze = slots[(int)EPowerupType.Freeze];
        string tapFreeze = string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", freeze.x, freeze.y);
        // Opened first without credits, then again once the player has earned some.
        Run(tapFreeze, "press BackBtn");
        SessionManager.instance.addCredits(20);
        int credits = SessionManager.instance.getCredits();
        Run(tapFreeze);
        // Tapping an empty slot opens the info panel for that power instead of starting the freeze
        // minigame.
        Assert.False(GuiFreezeZombieGameplay.Instance.MinigameRunning);
        Assert.Contains("[text] PowerupInfoPanel(Clone)/Header: FREEZE", log);

        // BuyThree takes 9 credits, for example 20 to 11, and the credits label must show the new
        // count.
        Run("press BuyThreeBtn");
        Assert.Equal(credits - 9, SessionManager.instance.getCredits());
        Assert.Equal("[text] GuiCamera/MoneyIndicator/Group/CreditsLabel: " + (credits - 9), log.Last(l => l.Contains("CreditsLabel")));
        // The three bought freezes are unused, so the refund gives back all 9 credits.
        Assert.Equal(9, GuiPowerupsManager.Instance.RefundPowerups());
    }

    [Fact]
    public void TheMoneyShopSellsCoinsForCreditsWhileTheLevelWaits()
    {
        StartIn("level03");
        SessionManager.instance.addCredits(12);
        int money = Player.instance.money;
        Run("press Coins_PlusIcon");
        Assert.Equal(0f, Time.timeScale);
        // Offer2 costs 20 credits, more than the 12 held, so its button is disabled.
        Assert.Contains("[text] TransactionPanel(Clone)/Offer2/CreditsCost: 20", log);
        Assert.False(GameObject.Find("Offer2").GetComponent<UIButton>().controlIsEnabled);

        Run("press Offer1", "wait 3");
        // Offer1 gives 250 coins for 10 credits, leaving 12 − 10 = 2. Closing the panel resumes
        // time.
        Assert.Equal(money + 250, Player.instance.money);
        Assert.Equal(2, SessionManager.instance.getCredits());
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains(log, l => l.StartsWith("[analytics] purchaseCoins"));
    }
}
