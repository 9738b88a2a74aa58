using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine and a fresh data folder for each test; the game is started and its scenes are
/// loaded through the host's builders, as the program does.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataDir;
    protected readonly List<string> log = new List<string>();
    protected GameHost host;

    protected GameTest()
    {
        dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Engine.Reset();
        FreshRun();
        Debug.Logged += log.Add;
    }

    public void Dispose()
    {
        Debug.Logged -= log.Add;
        Engine.Reset();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    static List<(FieldInfo field, object value)> initialStatics;

    /// Each test is a new run of the program: the game's static fields go back to the values they
    /// had when it started, and collections they held are emptied.
    protected static void FreshRun()
    {
        initialStatics ??= typeof(SessionManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .Select(f => (f, f.GetValue(null))).ToList();
        foreach ((FieldInfo field, object value) in initialStatics)
        {
            field.SetValue(null, value);
            if (value is IList list && !list.IsFixedSize) list.Clear();
            else if (value is IDictionary dictionary) dictionary.Clear();
            else value?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
        }
    }

    protected const float Frame = GameHost.Delta;

    protected static void Step(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f; t += Frame) Engine.Step(Frame);
    }

    protected static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// The program's start: the first scene with the session, the player signed in if one is
    /// named, then the scene asked for.
    protected void StartIn(string scene, string player = null)
    {
        host = new GameHost(false);
        host.Start();
        if (player != null)
        {
            Run("signin " + player);
            Engine.Step(Frame);
        }
        Application.LoadLevel(scene);
        Engine.Step(Frame);
        Engine.Step(Frame);
    }

    protected void Run(params string[] commands)
    {
        foreach (string c in commands) host.Execute(c);
    }

    /// The input script's tap on a point of the level, where the main camera (or the one given) shows it.
    protected static string TapAt(Vector3 world, Camera camera = null)
    {
        Vector3 at = (camera ?? Camera.main).WorldToScreenPoint(world);
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", at.x, at.y);
    }

    /// A turret or trap of the shop bar, bought and placed on a cell of the grid as a player does:
    /// a tap on its button where the screen shows it, then a tap on the cell.
    protected Properties Place(string kind, int col, int row)
    {
        Camera gui = GameObject.FindWithTag("GuiCamera").GetComponent<Camera>();
        Vector3 button = GameObject.Find(kind + "Btn").transform.position;
        Assert.InRange(gui.WorldToScreenPoint(button).x, 0, Screen.width);
        Run(TapAt(button, gui));
        // A turret's first selection ever is explained by the guide, who waits for his button.
        if (GameObject.Find("TutorialDialogIcon(Clone)") != null) Run("wait 3", "press TutorialButton", "wait 1");
        Run(TapAt(Grid.instance.toWorldPos(col, row)));
        return UnityEngine.Object.FindObjectsOfType<Properties>().Single(p => p.name.StartsWith(kind + "_"));
    }

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// Steps the game, killing each zombie that comes, until the condition holds (two minutes at most).
    protected static void KillZombiesUntil(Func<bool> done)
    {
        for (float t = 0; t < 120 && !done(); t += 0.5f)
        {
            Step(0.5f);
            foreach (GameObject a in GameObject.FindGameObjectsWithTag("Attacker")) a.SendMessage("applyPierce", new DamageInfo(1000f));
        }
    }

    /// A zombie of the level, spawned at the path's start as its wave would.
    protected static Movement SpawnZombie(Vector3? at = null)
    {
        Movement prefab = GameObject.FindGameObjectWithTag("StartGround") ? ZombiePrefab() : null;
        GameObject z = AttackerSpawner.instance.spawn(prefab, GameObject.FindGameObjectWithTag("StartGround").GetComponent<WayPoint>());
        if (at.HasValue) z.transform.position = at.Value;
        return z.GetComponent<Movement>();
    }

    static Movement ZombiePrefab()
    {
        return AttackerSpawner.instance.fixedWaves[0].items[0].attacker;
    }
}
