/*
 * Checks the in-level pause menu and the guide's hint, both of which hold the time scale at 0
 * until the player acts. Escape or the options button opens the menu, Resume restores time,
 * Restart and Quit ask first, and the hint's button releases the level.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The level's pause menu: resume, restart and quit; and the guide's hint that holds the level.
/// </summary>
public class PauseTests : GameTest
{
    [Fact]
    public void TheBackKeyOpensThePauseMenuWhichStopsTimeUntilResume()
    {
        StartIn("level03");
        Run("key Escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("PauseMenu(Clone)"));

        Run("press Resume", "wait 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("PauseMenu(Clone)"));
    }

    [Fact]
    public void RestartAsksAndThenLoadsTheLevelAgainWhileQuitGoesBackToTheMenu()
    {
        StartIn("level03");
        // No keeps the pause menu open. Yes reloads level03, which leaves a second scene line in
        // the log, and Quit with Yes returns to the menu.
        Run("press OptionsBtn", "press Restart", "press No");
        Assert.NotNull(GameObject.Find("PauseMenu(Clone)"));
        Run("press Restart", "press Yes", "wait 0.1");
        Assert.Contains(log, l => l.StartsWith("[analytics] restartLevel"));
        Assert.Equal(2, log.FindAll(l => l == "[scene] level03").Count);

        Run("press OptionsBtn", "press Quit", "press Yes", "wait 0.1");
        Assert.Equal("gameMenu", Application.loadedLevelName);
    }

    [Fact]
    public void TheGuidesHintHoldsTheLevelUntilItsButtonIsPressed()
    {
        StartIn("level02");
        // Four seconds into level02 the guide's tesla gun hint stops time; its button restores
        // time and marks the custom sequence finished.
        Run("wait 4");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains(log, l => l.EndsWith("TutorialDialogIcon(Clone)/Label: The tesla gun zaps several zombies at once."));

        Run("press TutorialButton", "wait 2");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GuiTutorialManager.Instance.CustomSequenceFinished);
        Assert.False(GameObject.Find("TutorialDialogIcon(Clone)"));
    }
}
