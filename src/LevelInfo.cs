/*
 * Describes the game's levels: Level holds one level's settings and derives its mission type,
 * objective texts and gun names, and LevelInfo is the asset holding the level list. LevelInfo
 * registers itself as the static instance when enabled and offers filtered views, lookup by name,
 * and the guns a level adds over the levels before it in array order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Level
{
    [HideInInspector]
    public string LevelName;

    public string DisplayedName;

    public GunPool LevelGunPool;

    public string Leaderboard;

    public string LeaderboardId;

    public string hintPattern;

    [HideInInspector]
    public int index;

    public int WavesCount;

    public ESideObjective SideObjective;

    public string PostWinLevel;

    [HideInInspector]
    public bool enabled;

    public Level()
    {
        // Defaults: hintPattern ".*", no side objective, and enabled, so ActiveLevels includes the
        // level.
        hintPattern = ".*";
        SideObjective = ESideObjective._None_;
        enabled = true;
    }

    public virtual EMissionType MissionType
    {
        get
        {
            // Checks name substrings in a fixed order and the first found wins: _tut, _sur, _rock,
            // _run, _crypt, _pvz, otherwise Waves; "x_tut_sur" is a Tutorial.
            return LevelName.IndexOf("_tut") < 0 ? (LevelName.IndexOf("_sur") < 0 ? (LevelName.IndexOf("_rock") < 0 ? (LevelName.IndexOf("_run") < 0 ? (LevelName.IndexOf("_crypt") < 0 ? (LevelName.IndexOf("_sur") < 0 ? (LevelName.IndexOf("_pvz") < 0 ? EMissionType.Waves : EMissionType.PvZ) : EMissionType.Survival) : EMissionType.Crypt) : EMissionType.Run) : EMissionType.Rocket) : EMissionType.Survival) : EMissionType.Tutorial;
        }
    }

    public virtual string ObjectiveDescription
    {
        get
        {
            // Returned unchanged for any mission type without a description below.
            string result = "<empty?>";
            EMissionType missionType = MissionType;
            if (missionType == EMissionType.Tutorial)
            {
                result = "Finish the tutorial.";
            }
            else if (missionType == EMissionType.Waves)
            {
                result = "Defend the survivors.";
            }
            else if (missionType == EMissionType.Survival)
            {
                result = "Survive as long as you can.";
            }
            else if (missionType == EMissionType.Crypt)
            {
                result = "Destroy the gate.";
            }
            else if (missionType == EMissionType.Rocket)
            {
                result = "Stop the zombies with rockets and traps.";
            }
            else if (missionType == EMissionType.Run)
            {
                result = "Eliminate the zombies before they escape.";
            }
            else if (missionType == EMissionType.PvZ)
            {
                result = "Don`t let the zombies pass.";
            }
            return result;
        }
    }

    public virtual HashSet<string> uniqueGunNames
    {
        get
        {
            HashSet<string> hashSet = new HashSet<string>();
            string[] gunNames = LevelGunPool.gunNames;
            for (int i = 0; i < gunNames.Length; i++)
            {
                string gunName = gunNames[i];
                // Cuts the name at its first underscore, so "shotgun_gold" and "shotgun" count as
                // one gun.
                int suffixStart = gunName.IndexOf("_");
                if (suffixStart != -1)
                {
                    gunName = gunName.Substring(0, suffixStart);
                }
                hashSet.Add(gunName);
            }
            return hashSet;
        }
    }

    public virtual string ObjectiveDetails
    {
        get
        {
            string result = null;
            // Survival and Crypt levels get an empty string; all others show WavesCount.
            if ((MissionType != EMissionType.Survival) 
                && (MissionType != EMissionType.Crypt))
            {
                result = "Waves: " + WavesCount.ToString();
            }
            else
            {
                result = string.Empty;
            }
            return result;
        }
    }

    public virtual Level Clone()
    {
        // A shallow copy: the clone shares LevelGunPool and other reference fields with the
        // original.
        return this.MemberwiseClone() as Level;
    }
}

[Serializable]
[ExecuteInEditMode]
public class LevelInfo : ScriptableObject
{
    public int playableScenesStart;

    public int nonPlayableScenesAtAnd;

    public Level[] levels;

    /// <summary>
    /// Set by OnEnable, so it points to whichever LevelInfo asset was enabled last.
    /// </summary>
    [NonSerialized]
    public static LevelInfo instance;

    public LevelInfo()
    {
        // Starts empty, so the views and lookups find nothing until levels are assigned.
        levels = new Level[0];
    }

    public virtual void OnEnable()
    {
        instance = this;
    }

    public virtual int CampaignLevelCount
    {
        get
        {
            // Counts by enumerating CampaignLevels in full into a UnityScript Array.
            return new UnityScript.Lang.Array((IEnumerable) CampaignLevels).Count;
        }
    }

    public virtual IEnumerable<Level> CampaignLevels
    {
        get
        {
            // Enabled levels other than Survival ones, in array order.
            foreach (Level item in ActiveLevels)
            {
                if (item.MissionType != EMissionType.Survival)
                {
                    yield return item;
                }
            }
        }
    }

    public virtual IEnumerable<Level> ActiveLevels
    {
        get
        {
            // Yields lazily, so changes to levels or enabled flags show up on the next
            // enumeration.
            foreach (Level x in levels)
            {
                if (x.enabled)
                {
                    yield return x;
                }
            }
        }
    }

    public virtual Level getLevel(string lvlName)
    {
        return findLevelByName(levels, lvlName);
    }

    public virtual HashSet<string> getNewGuns(string lvlName)
    {
        HashSet<string> hashSet = new HashSet<string>();
        // Collects guns of levels before the match; at the match returns its own guns minus those,
        // so an earlier pistol plus its own pistol and rifle gives just the rifle.
        for (int i = 0; i < levels.Length; i++)
        {
            if (levels[i].LevelName == lvlName)
            {
                var uniqueGunNames = levels[i].uniqueGunNames;
                uniqueGunNames.ExceptWith(hashSet);
                return uniqueGunNames;
            }

            hashSet.UnionWith(levels[i].uniqueGunNames);
        }
        // With no level of that name, the result is every level's guns.
        return hashSet;
    }

    public static Level findLevelByName(Level[] lst, string scene_name)
    {
        Level level;
        var matchesName = new Func<Level, bool>(delegate(Level x)
        {
            return x.LevelName == scene_name;
        });
        // Returns the first level with an exact name match, or null after logging a warning.
        level = System.Array.Find(lst, new System.Predicate<Level>(matchesName.Invoke));
        if (level == null)
        {
            Debug.LogWarning("search level failed: " + scene_name);
        }
        return level;
    }
}
