/*
 * Runs the web build (GameHost(true)) and talks to its online service through ServerProxy, both
 * through the proxy's own methods and through raw API queries. Ask sends one query and steps the
 * engine frame by frame until the callback hands back the response, then returns its body text.
 * Each test stops the host in a finally block, so the web host is shut down even when an assertion
 * fails.
 */
using System;
using System.Collections;
using System.Linq;
using Boo.Lang;
using UnityEngine;
using Xunit;

/// <summary>
/// The web build's online service through ServerProxy, against the server stand-in on this
/// machine.
/// </summary>
public class ServerTests : GameTest
{
    /// <summary>
    /// The ServerProxy found in the scene once the web host has started; Ask and the tests share
    /// it.
    /// </summary>
    ServerProxy proxy;

    void StartWeb()
    {
        host = new GameHost(true);
        host.Start();
        proxy = UnityEngine.Object.FindObjectOfType<ServerProxy>();
        // A short step lets the proxy connect before anything is asked.
        Step(0.2f);
    }

    string Ask(string query, Hash args)
    {
        WWW answer = null;
        proxy.api(query, args, new WwwCallback(r => answer = r));
        // The engine is stepped for at most 60 frames. If no answer arrives, answer stays null,
        // reading its text throws, and the test fails.
        for (int i = 0; i < 60 && answer == null; i++) Engine.Step(Frame);
        return answer.text;
    }

    [Fact]
    public void TheServiceKeepsUnlockedMapsScoresAlliesAndCredits()
    {
        StartWeb();
        try
        {
            Assert.True(proxy.isConnected());
            Assert.Equal(1234567890, Facebook.instance.appId);

            Assert.Equal("true", Ask("storeData", new Hash { { "level02", "unlocked" } }));
            Assert.Equal("unlocked", ((Hashtable)Json.parse(Ask("retrieveData", new Hash { { "values", "level02" } })))["level02"]);

            Assert.Equal("true", Ask("store_score", new Hash { { "level", "level01" }, { "health", 7 }, { "total", 120 } }));
            // The two scores, 120 and 300, add up to the 420 points shown on the player's own ally
            // entry.
            Assert.Equal("true", Ask("store_score", new Hash { { "level", "level01" }, { "health", 0 }, { "total", 300 } }));
            UnityScript.Lang.Array allies = proxy.getAllies();
            Step(0.2f);
            AllyInfo me = (AllyInfo)allies[0];
            Assert.True(me.me);
            Assert.Equal("Player", me.gui.text);
            Assert.Equal(420, me.points);
            Assert.Equal(2, allies.length);
            // isLevelWon first answers false and only answers true after a step, because the
            // answer arrives asynchronously.
            Assert.False(proxy.isLevelWon("level01"));
            Step(0.2f);
            Assert.True(proxy.isLevelWon("level01"));
            Assert.True(proxy.isLevelPlayed("level01"));
            Assert.False(proxy.isLevelPlayed("level02"));

            bool paid = false;
            proxy.pay(30, new CompilerGenerated.Closure(() => paid = true));
            Step(0.2f);
            Assert.True(paid);
            // Paying 30 leaves 70 credits, and the callback ran after a step.
            Assert.Equal(70, proxy.credits);
            paid = false;
            // 500 is more than the 70 left. pay returns null, the callback never runs, the raw
            // query answers "null", and the credits stay at 70.
            Assert.Null(proxy.pay(500, new CompilerGenerated.Closure(() => paid = true)));
            Step(0.2f);
            Assert.False(paid);
            Assert.Equal("null", Ask("pay", new Hash { { "amount", 500 } }));
            Assert.Equal(70, proxy.credits);
        }
        finally
        {
            host.Stop();
        }
    }

    [Fact]
    public void TheWebBuildPlaysFromItsMenuThroughALevelToTheSummary()
    {
        StartWeb();
        try
        {
            Step(1f);
            Assert.Contains(log, l => l.Contains("/facebook/access_token?sessionid=" + GameHost.WebSession));
            Assert.Contains(log, l => l.Contains("/me/apprequests?access_token="));
            Run("press PlayBtn", "wait 1", "tap 512 384", "wait 2", "press PlayBtn", "press CampaignBtn", "press Level1", "press BigPlay", "wait 3");
            Assert.Equal("level01", Application.loadedLevelName);
            GameControl.instance.GameFinished(true);
            Run("wait 5");
            Assert.Contains("[text] SummaryScreen(Clone)/ResultText: You Win!", log);
        }
        finally
        {
            host.Stop();
        }
    }
}
