using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the level's tutorial manager: with no tutorial, zombies may spawn and no sequence holds
/// the waves back.
/// </summary>
public class GuiTutorialManagerInterface : MonoBehaviour
{
    [NonSerialized]
    public static GuiTutorialManagerInterface InterfaceInstance;
    public bool CanSpawnZombies = true;
    public bool CustomSequenceFinished = true;
    public bool ForceShowRushButton;

    public virtual void OnWaveEnded(int wave_number)
    {
    }

    public virtual void OnIntroFinished()
    {
    }

    public virtual IEnumerator OnGameFinishedActions(bool win, int stars_count, bool killed)
    {
        yield break;
    }
}
