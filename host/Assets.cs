using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's data assets in their plainest working form, made once as the asset files would be:
/// the level list, the hints, the achievements and their descriptions.
/// </summary>
public static class Assets
{
    /// Campaign levels of act 1, then its survival level; scene names are lower case.
    public static readonly string[] Campaign = { "level01", "level02", "level03" };
    public const string Survival = "level01_sur";
    /// Every turret and trap of the game's shop, and which of them each level offers.
    public static readonly string[] GunNames = { "MachineGun_00", "MachineGun_01", "GrenadeGun_00", "GrenadeGun_01", "TeslaGun_00", "SnareTrap_00", "Farm_00", "LaserGun_00", "Hammer_00", "RocketStrike" };
    public static readonly string[] Turrets = { "MachineGun", "GrenadeGun", "TeslaGun", "SnareTrap", "Farm", "LaserGun", "Hammer", "RocketStrike" };
    static readonly string[][] Pools =
    {
        new[] { "MachineGun_00", "MachineGun_01", "GrenadeGun_00", "GrenadeGun_01" },
        new[] { "MachineGun_00", "MachineGun_01", "GrenadeGun_00", "GrenadeGun_01", "TeslaGun_00", "SnareTrap_00", "Farm_00" },
        new[] { "MachineGun_00", "MachineGun_01", "GrenadeGun_00", "GrenadeGun_01", "TeslaGun_00", "SnareTrap_00", "Farm_00", "LaserGun_00", "Hammer_00", "RocketStrike" },
    };

    public static LevelInfo Levels;
    public static HintsList Hints;
    public static ScriptableObject[] Achievements;
    public static TextAsset AchievementTexts;

    public static void Make()
    {
        if (Levels != null) return;
        GunPool[] pools = Pools.Select(names => { GunPool p = ScriptableObject.CreateInstance<GunPool>(); p.gunNames = names; return p; }).ToArray();
        Levels = ScriptableObject.CreateInstance<LevelInfo>();
        Levels.name = "LevelInfo";
        Levels.playableScenesStart = 8;
        Levels.levels = Campaign.Concat(new[] { Survival }).Select((n, i) => new Level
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

        KillCountAchievement kills = new KillCountAchievement();
        kills.name = "Killer";
        kills.achievId = "achievement.killer";
        kills.tag = "Zombie";
        kills.threshold = 3;
        Achievements = new ScriptableObject[] { kills };
        AchievementTexts = new TextAsset("name, title, description\nKiller, Killer, Kill 3 zombies in a night\n");
    }
}
