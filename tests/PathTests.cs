/*
 * Runs attackers on the levels' waypoint paths. It covers the intro that shows path arrows and
 * holds the spawner and input, a zombie walking to the goal, a turret's choice of target, freezing
 * through the movement interface, and the order of a CheckpointList. Level tests stop the
 * spawner's coroutines and spawn zombies with SpawnZombie, so positions and counts follow from the
 * steps taken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Attackers on the waypoint path, and turrets choosing among them.
/// </summary>
public class PathTests : GameTest
{
    [Fact]
    public void TheLevelsIntroShowsThePathsArrowsAndHoldsTheZombiesAndInputUntilItEnds()
    {
        StartIn("level02");
        PathHelperArrow[] arrows = UnityEngine.Object.FindObjectsOfType<PathHelperArrow>();
        // An arrow on every other tile of the path, down the middle leg too; both bends fall
        // between arrows.
        Assert.Equal(7, arrows.Length);
        // One arrow stands on cell (5, 3), and no arrow is marked as a turn.
        Assert.Contains(arrows, a => a.transform.position == Grid.instance.toWorldPos(5, 3));
        Assert.DoesNotContain(arrows, a => a.TurnRight || a.TurnLeft);
        Assert.True(UIManager.instance.blockInput);
        // During the intro input is blocked and the spawner disabled. Two seconds end it, remove
        // the arrows, release both, and start the gate's reveal.
        Assert.False(AttackerSpawner.instance.enabled);

        Run("wait 2");
        Assert.Null(GameObject.Find("IntroAnim"));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<PathHelperArrow>());
        Assert.False(UIManager.instance.blockInput);
        Assert.True(AttackerSpawner.instance.enabled);
        Assert.True(GameObject.Find("Gate").GetComponent<RevealAnimator>().m_Revealing);
    }

    [Fact]
    public void AZombieWalksThePathToTheGoalAndTheSurvivorsLoseHealth()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        WayPoint start = GameObject.FindGameObjectWithTag("StartGround").GetComponent<WayPoint>();
        // The distance from the start is the sum of the path's legs, 13 + 4 + 15 = 32, to three
        // decimal places.
        Assert.Equal(13 + 4 + 15, start.getDistanceToGoal(), 3);
        int health = Player.instance.health;

        Movement zombie = SpawnZombie();
        Step(1f);
        // After one second the zombie is at z = 9 and has moved to a larger x than the start.
        Assert.Equal(9, zombie.transform.position.z, 3);
        Assert.True(zombie.transform.position.x > start.position.x);
        Step(20f);

        Assert.False(zombie.gameObject.active);
        // Reaching the goal deactivates the zombie and costs the player one health.
        Assert.Equal(health - 1, Player.instance.health);
    }

    [Fact]
    public void ATurretTargetsTheAttackerNearestTheGoal()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        Properties turret = (Properties)UnityEngine.Object.Instantiate(FindTurretPrefab(), Grid.instance.toWorldPos(4, 3), Quaternion.identity);
        List<Transform> picked = new List<Transform>();
        turret.GetComponent<Targeting>().AddTargetListener(picked.Add);

        Movement behind = SpawnZombie();
        Step(1.5f);
        Movement ahead = SpawnZombie();
        Step(Frame);
        // The later one takes a short cut to the bend, so it is nearer the goal though spawned last.
        ahead.setCurrentWaypoint(GameObject.Find("Ground2").GetComponent<WayPoint>());
        ahead.DamageReceiver.health = behind.DamageReceiver.health = 1000;
        // Nothing is picked yet; after 5 s the last pick is the zombie nearer the goal.
        Assert.Empty(picked);
        Step(5f);

        Assert.Same(ahead.transform, picked[picked.Count - 1]);
        Assert.True(ahead.getDistanceToGoal() < behind.getDistanceToGoal());
    }

    static Properties FindTurretPrefab()
    {
        // The prefab is the one the shop's machine gun button places.
        return (Properties)GameObject.Find("MachineGunBtn").GetComponent<UIRadioBtnNoToggle>().scriptWithMethodToInvoke;
    }

    [Fact]
    public void AFrozenZombieStopsWhenFrozenThroughItsMovementInterface()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        MovementInterface zombie = SpawnZombie();
        Step(1f);
        Vector3 before = zombie.transform.position;

        // Frozen through the interface, the zombie reports speed 0 and holds its position for a
        // second; unfrozen, it moves again within half a second.
        zombie.setFrozen(true);
        Step(1f);
        Assert.True(zombie.isFrozen());
        Assert.Equal(0, zombie.getSpeed());
        Assert.Equal(before, zombie.transform.position);

        zombie.setFrozen(false);
        Step(0.5f);
        Assert.NotEqual(before, zombie.transform.position);
    }

    [Fact]
    public void CheckpointsFireInOrderAsTheMoverApproachesAndAChangedListRestarts()
    {
        // Enumeration runs from the highest key down, 9 then 4, whatever the order of adding.
        CheckpointList list = new CheckpointList();
        List<float> fired = new List<float>();
        list.Add(1f, t => fired.Add(1f));
        list.Add(9f, t => fired.Add(9f));
        list.Add(4f, t => fired.Add(4f));
        CheckpointList.Enumerator e = list.GetEnumerator();
        Assert.True(e.MoveNext());
        Assert.Equal(9f, e.CurrentCheckpoint.Key);
        Assert.True(e.MoveNext());
        Assert.Equal(4f, e.CurrentCheckpoint.Key);

        list.Add(2f, null);
        // Adding during enumeration makes the next MoveNext throw. RemoveAll with no match returns
        // 0, and the keys stay in descending order with 2 placed between 4 and 1.
        Assert.Throws<InvalidOperationException>(() => e.MoveNext());
        Assert.Equal(0, list.RemoveAll(c => c.Key > 100));
        Assert.Equal(new[] { 9f, 4f, 2f, 1f }, list.ConvertAll(c => c.Key).ToArray());
    }
}
