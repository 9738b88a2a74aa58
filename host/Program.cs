// The start: does Unity's part for the game — builds each scene in code, runs the frames at a fixed
// delta and feeds the player's input from a script.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        bool web = args.Contains("--web");
        string script = args.FirstOrDefault(a => !a.StartsWith("--"));
        GameHost host = new GameHost(web);
        host.Start();
        using (TextReader input = script == null ? Console.In : File.OpenText(script))
            host.Run(input);
        host.Stop();
        return 0;
    }
}

/// <summary>
/// Runs the game: the first scene, then frames at a fixed delta while the input script's commands
/// come in, until the script ends or the game quits.
/// </summary>
public class GameHost
{
    public const float Delta = 1f / 30f;
    readonly bool web;
    Server.GameServer server;

    /// The web build's session, as the page hands it to the game.
    public const string WebSession = "session-1";

    public GameHost(bool web)
    {
        this.web = web;
    }

    public void Start()
    {
        Screen.width = 1024;
        Screen.height = 768;
        if (web)
        {
            server = new Server.GameServer();
            server.Start();
            Application.ExternalCalled += AnswerPage;
        }
        Scenes.Register(server?.Url);
        Application.LoadLevel(0);
        Engine.Step(Delta);
    }

    /// The end of the run: the game is closed as a player closes it, unless it quit itself.
    public void Stop()
    {
        if (!Engine.QuitRequested) Application.Quit();
        if (server == null) return;
        Application.ExternalCalled -= AnswerPage;
        server.Stop();
    }

    /// The web page's part: it answers the game's querySession with the session id.
    static void AnswerPage(string function, object[] args)
    {
        if (function == "querySession")
            GameObject.Find((string) args[0]).SendMessage("setSession", WebSession);
    }

    public void Run(TextReader input)
    {
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            Execute(line);
    }

    /// Advances the game by seconds of its own clock, whatever the time scale.
    public void Wait(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f && !Engine.QuitRequested; t += Delta) Engine.Step(Delta);
    }

    /// Runs one command of the input script; an unknown or malformed one is reported.
    public void Execute(string line)
    {
        string[] w = line.Trim().Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try
        {
            switch (w[0])
            {
                case "wait":
                    Wait(Number(w[1]));
                    return;
                case "press":
                    string name = string.Join(" ", w.Skip(1));
                    if (!UIManager.instance.Tap(name)) Console.WriteLine("[host] no control named " + name + " on screen");
                    break;
                case "tap":
                    Pointer(POINTER_INFO.INPUT_EVENT.PRESS, Number(w[1]), Number(w[2]), true);
                    Engine.Step(Delta);
                    Pointer(POINTER_INFO.INPUT_EVENT.TAP, Number(w[1]), Number(w[2]), false);
                    break;
                case "drag":
                    float x1 = Number(w[1]), y1 = Number(w[2]), x2 = Number(w[3]), y2 = Number(w[4]);
                    Pointer(POINTER_INFO.INPUT_EVENT.PRESS, x1, y1, true);
                    for (int i = 1; i <= 3; i++)
                    {
                        Engine.Step(Delta);
                        Pointer(POINTER_INFO.INPUT_EVENT.DRAG, x1 + (x2 - x1) * i / 3, y1 + (y2 - y1) * i / 3, true);
                    }
                    Engine.Step(Delta);
                    Pointer(POINTER_INFO.INPUT_EVENT.RELEASE, x2, y2, false);
                    break;
                case "key":
                    KeyCode key = (KeyCode) Enum.Parse(typeof(KeyCode), w[1], true);
                    Input.SetKey(key, true);
                    Engine.Step(Delta);
                    Input.SetKey(key, false);
                    break;
                case "zoom":
                    Engine.SendGUIEvent(new Event { type = EventType.ScrollWheel, delta = new Vector2(0, Number(w[1])) });
                    break;
                case "signin":
                    Social.SignIn(w.Length > 1 ? w[1] : "Player", "player-1");
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("[host] unknown command: " + line.Trim());
                    return;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("[host] cannot read command: " + line.Trim() + " (" + e.Message + ")");
            Console.WriteLine(e);
            return;
        }
        Engine.Step(Delta);
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static void Pointer(POINTER_INFO.INPUT_EVENT evt, float x, float y, bool down)
    {
        Vector3 pos = new Vector3(x, y, 0);
        Input.SetMouse(pos, 0, down);
        UIManager.instance.Pointer(evt, pos);
    }
}
