/*
 * Drives levels and the menu through the host's commands and checks, in the captured log lines and
 * in stored data, what reaches the social and play-games services. This covers achievements for
 * kills, rushing, coins, wins, play time and repeated starts, level scores and stars, and the
 * notices shown on sign-in. Tests that start without a player check that nothing is reported until
 * one signs in. KillZombies is the shared helper that produces a chosen number of kills.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements, scores and leaderboards, reported to the game services of a signed-in player.
/// </summary>
public class GameServicesTests : GameTest
{
    /// <summary>
    /// Stopping the spawner's coroutines keeps its own waves out, so the kills come from the
    /// zombies spawned here; each walks half a second before a 1000-damage pierce kills it.
    /// </summary>
    void KillZombies(int count)
    {
        AttackerSpawner.instance.StopAllCoroutines();
        for (int i = 0; i < count; i++)
        {
            Movement zombie = SpawnZombie();
            Step(0.5f);
            zombie.DamageReceiver.applyPierce(new DamageInfo(1000f));
        }
    }

    [Fact]
    public void TheKillAchievementIsReportedOnceItsThresholdIsReachedByASignedInPlayer()
    {
        StartIn("level03", "Ann");
        // Two kills stay below the killer threshold; two more reach it, and the achievement is
        // reported exactly once, with progress 100.
        KillZombies(2);
        Assert.DoesNotContain(log, l => l.Contains("report progress"));
        KillZombies(2);
        Assert.Single(log.FindAll(l => l == "[social] report progress achievement.killer 100"));
    }

    [Fact]
    public void WithoutSigningInNothingIsReportedAndTheLeaderboardAsksToSignIn()
    {
        StartIn("level03");
        KillZombies(3);
        Assert.DoesNotContain(log, l => l.Contains("report progress"));
        SessionManagerInterface.StoreData("SkipIntro", 1);
        Application.LoadLevel("gameMenu");
        Step(Frame * 3);
        // Without a signed-in player the leaderboard button only logs the failed login and opens
        // no leaderboard.
        Run("press PlayBtn", "press LeaderboardsBtn");
        Assert.Contains("Logging in google services failed", log);
        Assert.DoesNotContain("[social] leaderboard", log);

        // A player who signs in is taken back to the menu.
        Run("signin Ann", "wait 0.5", "press PlayBtn", "press LeaderboardsBtn", "press AchievementsBtn");
        Assert.Contains("[social] leaderboard", log);
        Assert.Contains("[social] achievements", log);
        // Inside the campaign the leaderboard button opens the game kit board of the chosen level,
        // here board_level01.
        Run("press CampaignBtn", "press Level1", "press LeaderboardsBtn");
        Assert.Contains("[game kit] leaderboard board_level01", log);
    }

    [Fact]
    public void ASignedInPlayersRushesCoinsAndWinsAreReportedAsAchievements()
    {
        StartIn("level03", "Ann");
        KillZombies(3);
        // Two skipped countdowns, three kills and a win earn the rusher, thirdnight and noscratch
        // achievements. The three kills' coins raise collector by 30, the same increment the next
        // test sees.
        AttackerSpawner.instance.SkipCountdown();
        AttackerSpawner.instance.SkipCountdown();
        GameControl.instance.GameFinished(true);
        // Three seconds let the end-of-level reporting run before the log is checked.
        Step(3f);
        foreach (string won in new[] { "rusher", "thirdnight", "noscratch" })
            Assert.Contains("[social] report progress achievement." + won + " 100", log);
        Assert.Contains("[play games] increment achievement.collector by 30", log);
        Assert.Contains(log, l => l.StartsWith("[play games] increment achievement.veteran by "));
        Assert.DoesNotContain(log, l => l.Contains("Exception"));
    }

    [Fact]
    public void CoinsOfALevelLeftBeforeItsEndAreReportedAsTheirCount()
    {
        StartIn("level03", "Ann");
        KillZombies(3);
        // Leaving for the menu before the level ends still reports the coins collected so far.
        Application.LoadLevel("gameMenu");
        Step(Frame * 3);
        Assert.Contains("[play games] increment achievement.collector by 30", log);
    }

    [Fact]
    public void ALevelPausedAndThenWonAddsItsPlayTimeOnce()
    {
        StartIn("level03", "Ann");
        // Ten seconds are played, then Escape pauses. The stored Veteran time must lie between 9 s
        // and the time since the level loaded, which rules out the pause adding the time a second
        // time.
        Step(10f);
        Run("key Escape");
        GameControl.instance.GameFinished(true);
        Step(3f);
        System.Collections.Hashtable read = null;
        SessionManager.retrieveData(new[] { "Veteran" }, d => read = d);
        Assert.InRange(System.Convert.ToSingle(read["Veteran"]), 9f, Time.timeSinceLevelLoad + 0.1f);
    }

    [Fact]
    public void AWonLevelStoresItsStarsAndScoreAndReportsTheScoreToTheLeaderboards()
    {
        StartIn("level03", "Ann");
        // A win after two kills reports the score to the level's leaderboard, stores 3 stars and a
        // score for level03, and records level03 as the session's won level.
        KillZombies(2);
        GameControl.instance.GameFinished(true);
        Step(3f);
        Assert.Contains(log, l => l.StartsWith("[social] report score") && l.EndsWith("to leaderboard.level03"));
        System.Collections.Hashtable read = null;
        SessionManager.retrieveData(new[] { "Stars.level03", "Score.level03" }, d => read = d);
        Assert.Equal(3, System.Convert.ToInt32(read["Stars.level03"]));
        Assert.NotNull(read["Score.level03"]);
        Assert.Equal("level03", SessionManager.instance.wonLevel);
    }

    [Fact]
    public void SigningInSaysThatTheProgressMovedToThePlayerAndWhyALevelWasLeft()
    {
        StartIn("gameMenu");
        // These stars are stored before anyone signs in; the later sign-in is followed by the
        // migration notice.
        SessionManagerInterface.StoreData("Stars.level01", 3);
        // The session's notice waits while the new device's cloud question is up.
        Run("press CloudNoBtn", "signin Ann", "wait 0.5");
        Assert.Contains("[text] GameCenterWarning/Text: " + SessionManager.instance.gameCenterMigrationPrompt, log);
        Run("press WarningOkBtn");
        Assert.False(GameObject.Find("GameCenterWarning"));

        // Signing in as another player while in a level sends the game back to the menu with the
        // profile-changed notice.
        Application.LoadLevel("level03");
        Step(Frame * 3);
        Run("signin Bob", "wait 1");
        Assert.Equal("gameMenu", Application.loadedLevelName);
        Assert.Contains("[text] GameCenterWarning/Text: " + SessionManager.instance.gameCenterProfileChangedPrompt, log);
    }

    [Fact]
    public void APlayerWhoSignsInKeepsTheProgressMadeBeforeAndThreeStartsMakeARegular()
    {
        StartIn("gameMenu");
        SessionManagerInterface.StoreData("Stars.level01", 3);
        // Each pass quits, resets the engine and the static fields, then starts signed in. Over
        // three starts the regular achievement is reported exactly once, and the stars stored
        // before the first sign-in are still there.
        for (int start = 1; start <= 3; start++)
        {
            // A new run of the program, the player signed in as it starts.
            Run("quit");
            Engine.Reset();
            FreshRun();
            StartIn("gameMenu", "Ann");
            Step(1f);
        }
        Assert.Single(log.FindAll(l => l == "[social] report progress achievement.regular 100"));
        Assert.Equal(3, System.Convert.ToInt32(SessionManagerInterface.GetData("Stars.level01", 0)));
    }
}
