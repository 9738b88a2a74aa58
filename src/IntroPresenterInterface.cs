using System;
using UnityEngine;

/// <summary>
/// Base of the intro and outro presenter, reached from the menus.
/// </summary>
public class IntroPresenterInterface : MonoBehaviour
{
    [NonSerialized]
    public static IntroPresenterInterface IfaceInstance;
    /// <summary>
    /// Set by the menu's Play button, so the presenter reopens the campaign menu afterwards.
    /// </summary>
    [NonSerialized]
    public static bool FromPlayButton;

    /// <summary>
    /// The menu panel opened when the presentation finishes.
    /// </summary>
    public virtual string showOnFinish
    {
        get { return string.Empty; }
        set { }
    }
}
