/*
 * Tests AttackerSpawner and the wave generators: autoPause stopping time at a wave, survival's
 * bosses and carriers, FiniteGenerator's seeded draws, the wave counter text and the music change
 * at the last wave. KillAllUntil drives survival forward by killing every attacker each half
 * second until the wanted one appears. The generator test needs no level and works on
 * ScriptableObject instances directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The spawner, its fixed and generated waves, and game time around them.
/// </summary>
public class WavesTests : GameTest
{
    [Fact]
    public void TheSpawnerStopsGameTimeAtAWaveAndTheWaveRunsOnOnceTimeStarts()
    {
        host = new GameHost(false);
        host.Start();
        // The level is loaded by hand so that autoPause can be set one frame after loading.
        Application.LoadLevel("level03");
        Engine.Step(Frame);
        AttackerSpawner.instance.autoPause = true;
        List<EventSource> spawned = new List<EventSource>();
        CompilerGenerated.EventSourceListener listener = spawned.Add;
        // The instantiate listener is registered on the EventSource type, so the finally block
        // removes it to keep it from affecting other tests.
        EventSource.AddInstantiateListener(listener);
        try
        {
            Step(1f);
            Assert.Equal(0f, Time.timeScale);
            Step(2f);
            // Stepping while the time scale is 0 spawns nothing.
            Assert.Empty(spawned);

            GuiTimeControlInterface.InterfaceInstance.StartTime();
            // StartTime sets the time scale back to 1, and the wave then spawns within eight
            // seconds.
            Assert.Equal(1f, Time.timeScale);
            Step(8f);
            Assert.NotEmpty(spawned);
        }
        finally
        {
            EventSource.RemoveInstantiateListener(listener);
        }
    }

    /// Steps the game, killing each attacker that comes, until one whose name starts so appears.
    static GameObject KillAllUntil(string name)
    {
        // At most 600 seconds of game time, 1200 half-second steps, before the search fails.
        for (float t = 0; t < 600; t += 0.5f)
        {
            Step(0.5f);
            foreach (GameObject a in GameObject.FindGameObjectsWithTag("Attacker"))
            {
                // The matching attacker is returned alive, before the kill below, so the test can
                // watch what its death does.
                if (a.name.StartsWith(name)) return a;
                a.SendMessage("applyPierce", new DamageInfo(float.PositiveInfinity));
            }
        }
        throw new Xunit.Sdk.XunitException("no " + name + " came");
    }

    [Fact]
    public void SurvivalIsEndlessWithABossEveryTenthWaveAndCarriersThatDropTheirCrew()
    {
        StartIn(Assets.Survival);
        AttackerSpawner spawner = AttackerSpawner.instance;
        Assert.True(spawner.isInfinite());
        GameObject boss = KillAllUntil("Boss");
        // In survival the first boss comes at wave 10.
        Assert.Equal(10, spawner.currentWave);
        Assert.Contains("unlock: Survivorachievement.survivor", log);
        boss.SendMessage("applyPierce", new DamageInfo(float.PositiveInfinity));
        // Killing the boss points the camera at it and slows time.
        Assert.Same(boss.transform, Camera.main.GetComponent<SmoothLookAtAndZoom>().target);
        Step(0.2f);
        Assert.True(Time.timeScale < 1);

        GameObject carrier = KillAllUntil("Carrier");
        Assert.Equal(11, spawner.currentWave);
        carrier.SendMessage("applyPierce", new DamageInfo(float.PositiveInfinity));
        Step(1f);
        // The killed carrier leaves four cloned attackers behind.
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Attacker").Count(a => a.name.EndsWith("(Clone)")));
    }

    [Fact]
    public void AFiniteGeneratorDrawsTheSameWavesFromTheSameSeedAndLeavesTheGlobalRandomAlone()
    {
        FiniteGenerator a = ScriptableObject.CreateInstance<FiniteGenerator>();
        FiniteGenerator b = ScriptableObject.CreateInstance<FiniteGenerator>();
        a.chaosSeed = b.chaosSeed = 51;
        Random.seed = 7;
        int[] first = Enumerable.Range(0, 5).Select(i => a.rnd()).ToArray();
        // rnd leaves UnityEngine.Random's seed at 7.
        Assert.Equal(7, Random.seed);
        int[] second = Enumerable.Range(0, 5).Select(i => b.rnd()).ToArray();

        Assert.Equal(first, second);
        // The draws are not all one value.
        Assert.True(first.Distinct().Count() > 1);
        b.chaosSeed = 52;
        // Seed 52 gives a different first value than seed 51.
        Assert.NotEqual(first[0], b.rnd());

        a.size = 4;
        // With size 4 the generator yields four waves and reports a Count of 4.
        Assert.Equal(4, ((IEnumerable)a).Cast<IEnumerable>().Count());
        Assert.Equal(4, ((ICollection)a).Count);
    }

    [Fact]
    public void TheWaveCounterNamesTheFinalWaveAndCountsOpenEnded()
    {
        StartIn("level03");
        AttackerSpawner spawner = AttackerSpawner.instance;
        // With 3 fixed waves the counter shows "Wave 1/3", and at wave 3 it shows "Final Wave".
        // With no fixed waves and an infinite generator it shows only the number, "Wave 12".
        Assert.Equal("Wave 1/3", spawner.GetWaveCounter());
        spawner.currentWave = 3;
        Assert.Equal("Final Wave", spawner.GetWaveCounter());
        spawner.fixedWaves = new Wave[0];
        spawner.waveGenerator = ScriptableObject.CreateInstance<InfiniteGenerator>();
        spawner.currentWave = 12;
        Assert.Equal("Wave 12", spawner.GetWaveCounter());
    }

    [Fact]
    public void TheLevelsMusicPlaysAtItsVolumeAndChangesForTheLastWave()
    {
        StartIn("level03");
        AudioStreaming music = Object.FindObjectOfType<AudioStreaming>();
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0.6f, music.GetComponent<AudioSource>().volume, 3);
        AttackerSpawner.instance.waveFinished();
        // Two finished waves bring level03 to its last wave of three, which switches the music.
        AttackerSpawner.instance.waveFinished();
        Step(2f);
        Assert.Contains(music.GetComponents<AudioSource>(), a => a.clip.name == "final wave" && a.isPlaying);
    }
}
