using UnityEngine;
using System.Collections;

/// <summary>
/// The script of the loading scenes loading1 to loading4: it remembers which of them runs and
/// loads the level that the menu or the intro chose, while LoadingHintsGenerator shows a hint
/// that matches hintPattern.
/// </summary>
public class LoadingScene : MonoBehaviour
{
    public static string levelToLoad;
    public static int levelIndex;
    public static string hintPattern;
    public static string LastLoadingLevel;

    IEnumerator Start()
    {
        LastLoadingLevel = Application.loadedLevelName;
        // One frame so the hint is shown before the level starts loading.
        yield return new WaitForEndOfFrame();
        Loader.LoadLevel(levelToLoad);
    }
}
