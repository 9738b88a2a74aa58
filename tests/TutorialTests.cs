/*
 * Plays the guided tutorials of levels 01, 02 and 07 by script: it presses the tutorial button,
 * waits, taps grid cells and kills zombies. Along the way it checks the time scale, the arrows
 * shown, what stands on the grid, and the tutorial manager's flags. The waits are tuned to the
 * length of each dialog and wave, so changing the tutorial's timing means changing them too.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The guide's scripted tutorial of the first night: building, upgrading and destroying an obstacle.
/// </summary>
public class TutorialTests : GameTest
{
    [Fact]
    public void TheFirstNightTeachesBuildingUpgradingAndDestroyingAnObstacle()
    {
        StartIn("level01");
        Run("wait 8", "press TutorialButton", "wait 8");
        // Time stays stopped while the guide is showing the money arrow.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("[gui] GuiCamera/TutorialArrows/TutorialArrow_Money/Text shown", log);
        Run("press TutorialButton", "wait 8", "press MachineGunBtn", "wait 6", TapAt(Grid.instance.toWorldPos(5, 5)), "wait 1");
        // Placing the tower at (5,5) lets time run again.
        Assert.Equal(1f, Time.timeScale);

        // After the first wave: the tower's upgrade.
        Run("wait 20", TapAt(Grid.instance.toWorldPos(5, 5) + new Vector3(0, 0.5f, 0)), "wait 3", "press UpgradeButton", "wait 3");
        // The upgrade replaced the object in cell (5,5) with the level-1 machine gun.
        Assert.Equal("MachineGun_01(Clone)", Grid.instance.getObjectFromGrid(5, 5).name);

        // After the second: the camera goes to the crate, which a tower beside it destroys once it is tapped.
        Run("wait 30", "press TutorialButton", "wait 8");
        GameObject crate = GameObject.Find("Crate");
        Run(TapAt(crate.transform.position + new Vector3(0, 0.9f, 0)), "wait 1", "press MachineGunBtn", TapAt(Grid.instance.toWorldPos(3, 6)), "wait 15");
        Assert.False(crate);
        // The camera ends at height 40 once the crate is gone.
        Assert.Equal(40f, Camera.main.transform.position.y, 1);
        // Zombies stay held back until the tutorial button is pressed once more.
        Assert.False(GuiTutorialManager.Instance.CanSpawnZombies);
        Run("press TutorialButton", "wait 1");
        Assert.True(GuiTutorialManager.Instance.CanSpawnZombies);
    }

    [Fact]
    public void TheSecondNightsGuideDropsPowerupsAfterTheFirstWaveAndShowsTheRushAfterTheSecond()
    {
        StartIn("level02");
        Run("key Space", "wait 8", "press TutorialButton");
        // After the first wave the guide drops five power-ups, and the spawner has reached wave 2.
        KillZombiesUntil(() => System.Linq.Enumerable.Count(Object.FindObjectsOfType<Collectable>(), c => c.name.EndsWith("Drop")) == 5);
        Assert.Equal(2, AttackerSpawner.instance.currentWave);
        Run("wait 8", "press TutorialButton");
        KillZombiesUntil(() => AttackerSpawner.instance.currentWave == 3);
        Run("wait 8");
        Assert.Contains("[gui] GuiCamera/TutorialArrows/TutorialArrow_Rush/Text shown", log);
        Run("press TutorialButton", "wait 1", "press Rush");
        // Pressing Rush logs that the wave was rushed.
        Assert.Contains("Wave rushed", log);
    }

    [Fact]
    public void TheSeventhNightsGuideHasTheStarGunBuiltThenForcedOntoTheCrateBehindIt()
    {
        StartIn("level07");
        Run("wait 8", "press TutorialButton", "wait 10", "press StarGunBtn", "wait 3");
        Run(TapAt(Grid.instance.toWorldPos(7, 3)), "wait 8");
        // The star gun placed by the tap stands in cell (7,3).
        Assert.Equal("StarGun_00(Clone)", Grid.instance.getObjectFromGrid(7, 3).name);
        KillZombiesUntil(() => AttackerSpawner.instance.currentWave == 2);
        Run("wait 6");
        Run(TapAt(Grid.instance.toWorldPos(7, 3) + new Vector3(0, 0.5f, 0)), "wait 6");
        GameObject crate = GameObject.Find("Crate");
        Run(TapAt(crate.transform.position + new Vector3(0, 0.9f, 0)), "wait 15");
        Assert.False(crate);
        // Destroying the crate finishes the custom tutorial sequence.
        Assert.True(GuiTutorialManager.Instance.CustomSequenceFinished);
    }
}
