/*
 * Keeps a static reference to the live instance and parses the data text asset into descriptions.
 * After each enable, at the end of the frame, it clones every achievements asset into
 * activeAchievements, and OnDisable destroys those clones. Awake allocates activeAchievements
 * before OnEnable starts the coroutine that fills it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class AchievementsManager : MonoBehaviour
{
    public ScriptableObject[] achievements;
    public TextAsset data;
    /// <summary>
    /// Maps the first cell of each data row to that row's other cells, keyed by the header's column
    /// names.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> descriptions;
    [NonSerialized]
    public static AchievementsManager instance;
    private ScriptableObject[] activeAchievements;

    public AchievementsManager()
    {
        descriptions = new Dictionary<string, Dictionary<string, string>>();
    }

    public virtual void OnEnable()
    {
        Debug.Log("ACHIEVEMENTS MANAGER ON ENABLE");
        StartCoroutine(InstantiateAchievements());
    }

    public virtual void OnDisable()
    {
        for (var i = 0; i < achievements.Length; i++)
            DestroyImmediate(activeAchievements[i]);
    }

    public virtual void Awake()
    {
        instance = this;
        // Sized to match achievements, because the clone loop and OnDisable index both arrays with
        // the same i.
        activeAchievements = new ScriptableObject[achievements.Length];
        LoadDescriptions();
    }

    public virtual void LoadDescriptions()
    {
        string[] header = null;
        string[] cells;
        Dictionary<string, string> row;
        int i = 0;
        // Blank lines are dropped, and the first remaining line is the header. Example: header
        // "id, title, text" and row "a1, Win, Do it" give descriptions["a1"] = {title: Win, text:
        // Do it}.
        string[] lines = data.text.Split("\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        for (var count = lines.Length; i < count; i++)
        {
            // Trim strips a trailing carriage return, and cells are separated by a comma followed
            // by exactly one space.
            cells = lines[i].Trim().Split(new[] { ", " }, StringSplitOptions.None);
            if (header == null)
            {
                header = cells;
            }
            else
            {
                row = new Dictionary<string, string>();
                // Column 0 is the row key, so it is left out of the row dictionary.
                for (var column = 1; column < cells.Length; column++)
                    row[header[column]] = cells[column];
                // A repeated key replaces the earlier row.
                descriptions[cells[0]] = row;
            }
        }
    }

    public virtual void Main()
    {
    }

    internal IEnumerator InstantiateAchievements() => new InstantiateAchievementsGenerator(this).GetEnumerator();

    [Serializable]
    internal sealed class InstantiateAchievementsGenerator : GenericGenerator<WaitForEndOfFrame>
    {
        internal AchievementsManager self;

        public InstantiateAchievementsGenerator(AchievementsManager self_)
        {
            self = self_;
        }

        public override IEnumerator<WaitForEndOfFrame> GetEnumerator()
        {
            return new InstantiateAchievementsGenerator.Enumerator(self);
        }

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForEndOfFrame>, IEnumerator
        {
            internal int i;

            internal AchievementsManager self;

            public Enumerator(AchievementsManager self_)
            {
                self = self_;
            }

            public override bool MoveNext()
            {
                // The default state waits for end of frame and moves to state 2. State 2 does the
                // cloning once and ends the enumeration in state 1, which returns false on any
                // later call.
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        {
                            i = 0;
                            // The increment clause copies each source name onto its clone before i
                            // advances, replacing the name Instantiate gives the copy.
                            for (;
                                 i < self.achievements.Length;
                                 self.activeAchievements[i].name = self.achievements[i].name,
                                 i++)
                                self.activeAchievements[i] = (ScriptableObject)Instantiate(self.achievements[i]);
                            YieldDefault(1);
                            return false;
                        }
                    default:
                        return Yield(2, new WaitForEndOfFrame());
                }
            }
        }
    }
}
