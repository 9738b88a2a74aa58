/*
 * Drives level03 to check the pickups that killed zombies drop, and also covers camera zoom and
 * the tappable scarecrow. KillAZombieThatDrops starts the level, halts the spawner, rigs the drop
 * odds through OnlyDrop, and then spawns and kills one zombie. OnlyDrop works on
 * CollectionManager.instance, so it runs after StartIn. SwipeOver turns a world position into a
 * drag command string for Run. Results are read from Player.instance, the scene and the log.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drops from killed zombies, and picking them up.
/// </summary>
public class CollectTests : GameTest
{
    /// A short swipe across a point of the level, where the main camera shows it.
    static string SwipeOver(Vector3 world)
    {
        Vector3 at = Camera.main.WorldToScreenPoint(world);
        // Invariant culture keeps a dot as the decimal mark on any machine. A point at screen
        // (100.5, 40) gives "drag 95.5 40 105.5 40", a ten-pixel stroke centred on it.
        return string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", at.x - 5, at.y, at.x + 5, at.y);
    }

    /// Killed zombies drop the named pickup of the level's collection manager, and nothing else.
    static void OnlyDrop(string item)
    {
        // The cast throws if an item is not a GameObject. Passing null sets every entry to 0, as
        // long as no item's name is null.
        foreach (Droppable d in CollectionManager.instance.collectables)
            d.probability = ((GameObject)d.item).name == item ? 1 : 0;
    }

    /// In a level without waves, a zombie is killed and drops the named pickup.
    void KillAZombieThatDrops(string item)
    {
        StartIn("level03");
        // Halting the spawner's coroutines leaves the zombie spawned below as the one the test
        // acts on.
        AttackerSpawner.instance.StopAllCoroutines();
        OnlyDrop(item);
        Movement zombie = SpawnZombie();
        Step(2f);
        zombie.DamageReceiver.applyPierce(new DamageInfo(1000f));
    }

    [Fact]
    public void AKilledZombieDropsACoinThatASwipeOverItPicksUp()
    {
        KillAZombieThatDrops("Coin");
        Collectable coin = Object.FindObjectOfType<Collectable>();
        Assert.NotNull(coin);
        Step(1f);
        Assert.True(coin.collider.enabled);

        int money = Player.instance.money;
        Run(SwipeOver(coin.transform.position));
        Assert.Equal(money + 5, Player.instance.money);
        Assert.False(coin.gameObject.active);
    }

    [Fact]
    public void AZombieMayDropAHeartThatGivesTheSurvivorsHealthWhenPickedUp()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        OnlyDrop(null);
        Movement zombie = SpawnZombie();
        // With every collection-manager drop at 0, this makes the zombie's own dropper certain,
        // and the test then finds the Heart by name.
        zombie.GetComponent<CollectableDropper>().probability = 1;
        Step(2f);
        Player.instance.health = 5;
        zombie.DamageReceiver.applyPierce(new DamageInfo(1000f));
        Step(1f);

        Run(SwipeOver(GameObject.Find("Heart").transform.position), "wait 0.1");
        Assert.Equal(6, Player.instance.health);
        Assert.Null(GameObject.Find("Heart"));
        // It floats no money: its sprite flies to the health counter.
        Assert.DoesNotContain("[text] FloatingText(Clone)/Text: +0", log);
        Assert.NotNull(GameObject.Find("HeartPickup(Clone)"));
    }

    [Fact]
    public void RushingAWaveDropsACoinForEachSecondLeftThatThePlayerPicksUp()
    {
        StartIn("level03");
        OnlyDrop(null);
        GameObject countdown = GameObject.FindWithTag("GuiCamera").transform.Find("TopEdge/Countdown").gameObject;
        KillZombiesUntil(() => countdown.activeInHierarchy);
        Assert.Equal(2, AttackerSpawner.instance.currentWave);
        Run("press Rush");
        Assert.Contains("Wave rushed", log);
        Collectable[] coins = Object.FindObjectsOfType<Collectable>().Where(c => c.gameObject.active && c.name.StartsWith("Coin")).ToArray();
        // The count is only checked to lie between 1 and 3, so the test does not hang on the exact
        // moment Rush is pressed.
        Assert.InRange(coins.Length, 1, 3);

        Step(1f);
        int money = Player.instance.money;
        Run(SwipeOver(coins[0].transform.position));
        Assert.True(Player.instance.money >= money + 5);
    }

    [Fact]
    public void AZombieMayDropAPowerupWhoseIconFliesToItsSlotWhenPickedUp()
    {
        KillAZombieThatDrops("FreezeDrop");
        Step(1f);

        Run(SwipeOver(GameObject.Find("FreezeDrop(Clone)").transform.position));
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("CollectablePowerup"));
        Run("wait 5");
        Assert.Empty(GameObject.FindGameObjectsWithTag("CollectablePowerup"));
        Assert.Contains("[text] GuiCamera/Powerups/Freeze/Button/Text: x1", log);
    }

    [Fact]
    public void AfterACoinIsSweptUpTheNextTapPlacesATurretWhereItFalls()
    {
        KillAZombieThatDrops("Coin");
        Step(1f);
        Run(SwipeOver(Object.FindObjectOfType<Collectable>().transform.position));
        // The swipe must end as a finished drag. The lines below then check that the camera stays
        // put and the turret lands on cell (4, 3).
        Assert.False(Object.FindObjectOfType<GuiGameCameraControl>().IsDragging());
        Vector3 camera = Camera.main.transform.position;

        Properties turret = Place("MachineGun", 4, 3);
        Assert.Equal(camera, Camera.main.transform.position);
        Assert.Equal(Grid.instance.toWorldPos(4, 3).x, turret.transform.position.x, 3);
    }

    [Fact]
    public void TheScrollWheelZoomsTheLevelsCameraWithinItsAltitudes()
    {
        StartIn("level03");
        float altitude = Camera.main.transform.position.y;
        Run("zoom 20", "wait 2");
        Assert.True(Camera.main.transform.position.y > altitude);
        Run("zoom -1000", "wait 2");
        // A zoom far past the limit ends at altitude 10, within 3 decimal places.
        Assert.Equal(10f, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void TappingTheScarecrowPaysEachTapAndMoreOnTheLastOneThenItGoes()
    {
        StartIn("level03");
        int money = Player.instance.money;
        // The scarecrow tap aims one unit above its position. The cell tap targets grid cell (4,
        // 3) and is used once the scarecrow is gone.
        string tap = TapAt(GameObject.Find("Scarecrow").transform.position + new Vector3(0, 1, 0)), cell = TapAt(Grid.instance.toWorldPos(4, 3));
        Run(tap, tap);
        Assert.Equal(money + 2, Player.instance.money);
        Run(tap);
        // Two taps pay 1 each (money + 2). The third pays 10 more (money + 12) and removes the
        // scarecrow.
        Assert.Equal(money + 12, Player.instance.money);
        Assert.Null(GameObject.Find("Scarecrow"));
        // The taps leave the camera still: the next turret goes on the cell tapped.
        Run("press MachineGunBtn", cell);
        Vector3 at = UnityEngine.Object.FindObjectOfType<Properties>().transform.position, expected = Grid.instance.toWorldPos(4, 3);
        // Comparing x and z as a tuple ignores height and needs exact equality.
        Assert.Equal((expected.x, expected.z), (at.x, at.z));
    }
}
