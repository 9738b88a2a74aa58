using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The scene builders, registered under the names the game loads: the first scene, the menu, the
/// loading scenes, the intro and outro, and the levels.
/// </summary>
public static partial class Scenes
{
    /// With a server's address, the first scene is the web player's.
    public static void Register(string serverUrl = null)
    {
        Assets.Make();
        Application.isWebPlayer = serverUrl != null;
        Engine.RegisterScene("loader", () => FirstScene(serverUrl));
        Engine.RegisterScene("gameMenu", GameMenu);
        for (int i = 1; i <= 4; i++) Engine.RegisterScene("loading" + i, LoadingScreen);
        Engine.RegisterScene("Intro", () => Presenter(false));
        Engine.RegisterScene("Outro", () => Presenter(true));
        foreach (Level level in Assets.Levels.levels)
        {
            Level info = level;
            Engine.RegisterScene(level.LevelName, () => Level(info));
        }
        Application.absoluteURL = serverUrl == null ? new Uri(Resources.Folder + "/").AbsoluteUri : serverUrl + "game/index.html";
    }

    /// The objects that live across scenes, and the loader that hands over to the menu; the web
    /// player's build has the game's server and Facebook beside them.
    static void FirstScene(string serverUrl)
    {
        if (serverUrl != null)
        {
            GameObject proxy = Build.Go("ServerProxy");
            proxy.With<ServerProxy>(p => p.apiUrl = serverUrl);
            proxy.With<DontDestroyOnLoad>();
            GameObject facebook = Build.Go("Facebook");
            facebook.With<Facebook>(f => f.apiUrl = serverUrl);
            facebook.With<DontDestroyOnLoad>();
        }
        GameObject session = Build.Go("SessionManager");
        session.With<SessionManager>(s =>
        {
            s.levelInfo = Assets.Levels;
            s.products = new[] { 10, 30, 200 }.Select(n => new SessionManager.Product { identifier = n + "_stars", Stars = n }).ToArray();
            s.loadingPanel = Engine.Prefab(() => new GameObject("LoadingPanel")).transform;
            s.cloudPrompt = "Keep your progress in the cloud?";
            s.gameCenterMigrationPrompt = "Your progress so far is now kept under the player who signed in.";
            s.gameCenterProfileChangedPrompt = "Another player signed in, so the game is back at the menu.";
            s.totalLeaderboard = "total";
            s.totalLeaderboardId = "leaderboard.total";
        });
        session.With<AndroidSessionManager>();
        session.With<Soomla.Store.AndroidInApp>();
        session.With<DontDestroyOnLoad>();
        // A new device is asked about the cloud at start (SessionManager.Start), so the question
        // is here, out of sight until then, and stays while the menu loads.
        GameObject cloudPrompt = Build.Go("CloudPrompt").Place(0, 2000, 0);
        cloudPrompt.With<UIPanel>();
        cloudPrompt.With<DontDestroyOnLoad>();
        CloudPrompt(cloudPrompt);

        Build.Go("AudioManager").With<AudioManager>();

        Loader();
    }

    /// The menu's and each level's achievements: made when the scene starts, so those that follow a
    /// level find its spawner and gate.
    static void Achievements()
    {
        Build.Go("AchievementsManager").With<AchievementsManager>(a =>
        {
            a.achievements = Assets.Achievements;
            a.data = Assets.AchievementTexts;
        });
    }

    /// The loader that opens the menu, and the first scene's camera.
    static void Loader()
    {
        Build.Go("Loader").With<Loader>(l =>
        {
            l.url = "bundle.unity3d";
            l.loadLevel = "gameMenu";
            l.logo = new Texture2D(256, 128);
            l.guiSkin = ScriptableObject.CreateInstance<GUISkin>();
        });
        Camera("Main Camera", 0).Tagged("MainCamera");
    }

    static GameObject Camera(string name, int depth)
    {
        GameObject go = Build.Go(name);
        go.With<Camera>(c => c.depth = depth);
        return go;
    }

    /// The scene of loading1..loading4: a hint while the chosen level loads.
    static void LoadingScreen()
    {
        Camera("Main Camera", 0).Tagged("MainCamera").Place(0, 0, -10);
        GameObject root = Build.Go("Loading");
        root.With<LoadingScene>();
        root.With<LoadingHintsGenerator>(h =>
        {
            h.HintLabel = root.Label("Hint");
            h.HintsSource = Assets.Hints;
        });
    }

    /// The intro or outro: a presentation that runs on start and then loads the menu.
    static void Presenter(bool outro)
    {
        Camera("Main Camera", 0).Tagged("MainCamera").Place(0, 0, -10);
        GameObject root = Build.Go(outro ? "Outro" : "Intro");
        root.With<IntroPresenter>(p =>
        {
            p.RunOnStart = true;
            p.IsOutro = outro;
            p.Duration = 5;
            p.SceneToLoad = "gameMenu";
        });
    }
}
