/*
 * Builds the game's data assets in memory. Level names come from the act count, and each shop pool
 * adds one level's new turrets to the pools before it. Make then fills a LevelInfo that pairs
 * every campaign and survival scene with a pool, and also sets the hints, the achievement assets
 * and the text rows that describe them. Make must run before Levels, Hints, Achievements or
 * AchievementTexts are read, since all four stay null until then.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's data assets in their plainest working form, made once as the asset files would be:
/// the level list, the hints, the achievements and their descriptions.
/// </summary>
public static class Assets
{
    /// Three acts of ten campaign levels, and each act's survival level; scene names are lower case.
    public const int Acts = 3;
    /// <summary>
    /// Numbers 1 to 30 formatted with two digits give "level01" to "level30"; for example n = 7
    /// gives "level07".
    /// </summary>
    public static readonly string[] Campaign = Enumerable.Range(1, Acts * 10).Select(n => "level" + n.ToString("00")).ToArray();
    /// <summary>
    /// Takes the first level of each act, Campaign[0], [10] and [20], and adds "_sur", giving
    /// "level01_sur", "level11_sur" and "level21_sur".
    /// </summary>
    public static readonly string[] Survivals = Enumerable.Range(0, Acts).Select(a => Campaign[a * 10] + "_sur").ToArray();
    /// <summary>
    /// Equals Survivals[0], the first act's survival scene.
    /// </summary>
    public const string Survival = "level01_sur";
    /// Every turret and trap of the game's shop, and which of them each level offers.
    public static readonly string[] GunNames = { "MachineGun_00", "MachineGun_01", "GrenadeGun_00", "GrenadeGun_01", "TeslaGun_00", "SnareTrap_00", "Farm_00", "LaserGun_00", "Hammer_00", "RocketStrike", "NukeStrike", "FreezerGun_00", "LandMine_00", "RicochetGun_00", "StarGun_00" };
    /// <summary>
    /// Base turret kinds without the numbered suffix: 13 entries, against the 15 entries of
    /// GunNames.
    /// </summary>
    public static readonly string[] Turrets = { "MachineGun", "GrenadeGun", "TeslaGun", "SnareTrap", "Farm", "LaserGun", "Hammer", "RocketStrike", "NukeStrike", "FreezerGun", "LandMine", "RicochetGun", "StarGun" };
    /// What each level brings into the shop; a level offers what it and the levels before it bring.
    static readonly string[][] Introduced =
    {
        new[] { "MachineGun_00", "MachineGun_01", "GrenadeGun_00", "GrenadeGun_01" },
        new[] { "TeslaGun_00", "SnareTrap_00", "Farm_00" },
        new[] { "LaserGun_00", "Hammer_00", "RocketStrike", "NukeStrike" },
        new[] { "FreezerGun_00" },
        new[] { "LandMine_00" },
        new[] { "RicochetGun_00" },
        new[] { "StarGun_00" },
    };
    /// <summary>
    /// Pool i joins the lists Introduced[0..i]. Pools[1] holds 4 + 3 = 7 names, and Pools[6] holds
    /// all 15.
    /// </summary>
    static readonly string[][] Pools = Introduced.Select((_, i) => Introduced.Take(i + 1).SelectMany(n => n).ToArray()).ToArray();

    /// <summary>
    /// Null until Make runs.
    /// </summary>
    public static LevelInfo Levels;
    public static HintsList Hints;
    public static ScriptableObject[] Achievements;
    public static TextAsset AchievementTexts;

    public static void Make()
    {
        // A second call returns at once, so every asset is made only once.
        if (Levels != null) return;
        // One GunPool asset per cumulative pool, giving seven in all.
        GunPool[] pools = Pools.Select(names => { GunPool p = ScriptableObject.CreateInstance<GunPool>(); p.gunNames = names; return p; }).ToArray();
        Levels = ScriptableObject.CreateInstance<LevelInfo>();
        Levels.name = "LevelInfo";
        Levels.playableScenesStart = 8;
        // Campaign levels take indices 0 to 29 and survival levels 30 to 32. Math.Min gives every
        // level from index 6 on, the survival levels included, the last and fullest pool. Index 3
        // is shown as "Night 4" and gets Pools[3]. Survival levels get 0 fixed waves and campaign
        // levels 3.
        Levels.levels = Campaign.Concat(Survivals).Select((n, i) => new Level
        {
            LevelName = n,
            DisplayedName = n.EndsWith("_sur") ? "Survival" : "Night " + (i + 1),
            LevelGunPool = pools[Math.Min(i, pools.Length - 1)],
            Leaderboard = "board_" + n,
            LeaderboardId = "leaderboard." + n,
            hintPattern = ".*",
            index = i,
            WavesCount = n.EndsWith("_sur") ? 0 : 3,
            PostWinLevel = string.Empty,
        }).ToArray();

        Hints = ScriptableObject.CreateInstance<HintsList>();
        Hints.hints = new[]
        {
            new HintsList.Hint { name = "turrets", hint = "Place turrets next to the path." },
            new HintsList.Hint { name = "money", hint = "Killed zombies pay for new turrets." },
        };

        // Each name here matches the first column of a row in AchievementTexts.
        Achievements = new ScriptableObject[]
        {
            Achievement<KillCountAchievement>("Killer", a => { a.tag = "Zombie"; a.threshold = 3; }),
            Achievement<CoinCountAchievement>("Collector", a => a.threshold = 300),
            Achievement<GunUseAchievement>("Gunner", a => { a.allowTag = "MachineGun"; a.disallowTag = "GrenadeGun"; }),
            Achievement<InstantiateCountAchievement>("Builder", a => { a.tag = "Turret"; a.threshold = 5; }),
            Achievement<LevelWonAchievement>("ThirdNight", a => a.levelName = Campaign[2]),
            Achievement<NoScratchAchievement>("NoScratch", a => { a.minLevels = 1; a.minStars = 3; }),
            Achievement<PlayTimeAchievement>("Veteran", a => a.time = 600),
            Achievement<PowerupCountAchievement>("Empowered", a => a.minUseCount = 3),
            Achievement<RunCountAchievement>("Regular", a => a.runs = 3),
            Achievement<RushCountAchievement>("Rusher", a => a.threshold = 2),
            Achievement<ScoreImproveAchievement>("Improver", a => a.improvements = 1),
            Achievement<SurvivalAchievement>("Survivor", a => a.threshold = 5),
        };
        // A header line, then one comma-separated row per achievement, keyed by the same name
        // given to Achievement.
        AchievementTexts = new TextAsset("name, title, description\n" +
            "Killer, Killer, Kill 3 zombies in a night\n" +
            "Collector, Collector, Earn 300 coins\n" +
            "Gunner, Gunner, Win a night with machine guns alone and no power\n" +
            "Builder, Builder, Build 5 turrets\n" +
            "ThirdNight, Third night, Survive the third night\n" +
            "NoScratch, No scratch, Win a night with 3 stars\n" +
            "Veteran, Veteran, Play for 10 minutes\n" +
            "Empowered, Empowered, Use 3 powers\n" +
            "Regular, Regular, Start the game 3 times\n" +
            "Rusher, Rusher, Rush 2 waves\n" +
            "Improver, Improver, Beat your own score\n" +
            "Survivor, Survivor, Survive 5 waves of survival\n");
    }

    /// An achievement asset, as the project holds it: its OnEnable runs in the copies that the
    /// scene's AchievementsManager makes.
    static T Achievement<T>(string name, Action<T> init) where T : ZalrizoAchievement, new()
    {
        T a = new T();
        a.name = name;
        // The id is the lower-cased name with a prefix; for example "ThirdNight" gives
        // "achievement.thirdnight".
        a.achievId = "achievement." + name.ToLowerInvariant();
        // init runs last, after name and id are set, so it can change any value set before it.
        init(a);
        return a;
    }
}
