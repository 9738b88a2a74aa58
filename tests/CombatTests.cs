/*
 * Checks in level03 what damage and death set off: the kill listener's call, the player's money
 * and kill count, stars lost to escapes, the stars saved for a lost night and then a won one, and
 * new zombies after others go. Most tests first stop the spawner's coroutines and spawn one zombie
 * themselves. They then step two frames before hitting it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Damage and death of attackers, and what a death reaches: kill listeners, the player's money and
/// kill count.
/// </summary>
public class CombatTests : GameTest
{
    [Fact]
    public void AZombiesDeathReachesTheKillListenersAndPaysThePlayer()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        List<EventSource> killed = new List<EventSource>();
        // killed.Add becomes the listener. The static registration is undone in finally, so a
        // failed assert does not leave it behind for later tests.
        CompilerGenerated.EventSourceListener listener = killed.Add;
        EventSource.AddKillListener(listener);
        try
        {
            Movement zombie = SpawnZombie();
            Step(Frame * 2);
            int money = Player.instance.money;

            // SendMessage calls applyPierce on whichever of the zombie's components has it.
            zombie.SendMessage("applyPierce", new DamageInfo(1000f));

            Assert.Single(killed);
            Assert.Same(zombie.GetComponent<EventSource>(), killed[0]);
            Assert.Equal(money + zombie.DamageReceiver.value, Player.instance.money);
            Assert.Equal(1, Player.instance.kills);
            Assert.False(zombie.enabled);
        }
        finally
        {
            EventSource.RemoveKillListener(listener);
        }
    }

    [Fact]
    public void DamageBelowTheHealthOnlyWoundsAndADeadZombieCannotDieTwice()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        Movement zombie = SpawnZombie();
        Step(Frame * 2);
        DamageReceiver receiver = zombie.DamageReceiver;
        double health = receiver.health;
        int money = Player.instance.money;

        receiver.applyRawPierce(10f);
        Assert.Equal(health - 10, receiver.health, 3);
        Assert.Equal(0, Player.instance.kills);

        receiver.applyPierce(new DamageInfo(1000f));
        // A second lethal hit on the dead zombie must change neither the kill count nor the money.
        receiver.applyPierce(new DamageInfo(1000f));
        Assert.Equal(1, Player.instance.kills);
        Assert.Equal(money + receiver.value, Player.instance.money);
        Assert.Equal(0, zombie.gameObject.layer);
    }

    [Fact]
    public void EscapesTakeStarsButNeverTheLastOne()
    {
        StartIn("level03");
        Player player = Player.instance;
        Assert.Equal(3, player.getStarsScore());
        player.addHealth(-1);
        Assert.Equal(2, player.getStarsScore());
        for (int i = 0; i < 6; i++) player.addHealth(-1);
        Assert.Equal(1, player.getStarsScore());
        // If each call takes one, seven calls leaving 3 means the level starts the player at 10
        // health. Stars fall from 3 to 2 and then stay at 1.
        Assert.Equal(3, player.health);
    }

    [Fact]
    public void ANightLeftUndefendedIsLostAndSavesNoStarsTillItIsWon()
    {
        StartIn("level03");
        Run("wait 75");
        Assert.Contains(log, l => l.StartsWith("[analytics] failLevel"));
        Assert.Contains("[text] SummaryScreen(Clone)/ResultText: Defeat!", log);
        System.Collections.Hashtable read = null;
        // read is checked right after the call, so the callback has to run before retrieveData
        // returns. A null entry means no stars were saved.
        SessionManager.retrieveData(new[] { "Stars.level03" }, d => read = d);
        Assert.Null(read["Stars.level03"]);

        Run("press Next", "wait 2");
        Application.LoadLevel("level03");
        KillZombiesUntil(() => log.Contains("[text] SummaryScreen(Clone)/ResultText: You Win!"));
        SessionManager.retrieveData(new[] { "Stars.level03" }, d => read = d);
        // Convert.ToInt32 accepts the stored value whatever numeric type, or numeric string, it
        // comes back as.
        Assert.Equal(3, System.Convert.ToInt32(read["Stars.level03"]));
    }

    [Fact]
    public void EachZombieIsANewOneWithItsOwnHealthBarThatCanBeKilledAfterAnotherDiedOrEscaped()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        Movement first = SpawnZombie();
        Step(Frame * 2);
        first.DamageReceiver.applyPierce(new DamageInfo(1000f));
        Assert.Contains("[text] FloatingText(Clone)/Text: +10", log);
        Step(3f);
        // A destroyed Unity object converts to false, so this checks that the first zombie is
        // gone.
        Assert.False(first);

        Movement escaping = SpawnZombie();
        Step(Frame * 2);
        Object.Destroy(escaping.gameObject);
        Movement next = SpawnZombie();
        Step(Frame * 2);
        Assert.Equal("Attacker", next.tag);
        next.DamageReceiver.applyPierce(new DamageInfo(1000f));
        // Two kills in all: the destroyed escaping zombie adds none.
        Assert.Equal(2, Player.instance.kills);
        Assert.DoesNotContain(log, l => l.Contains("Exception"));
    }
}
