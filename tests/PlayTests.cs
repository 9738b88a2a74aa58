using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The README's play script through the host: menu, intro, a campaign level through its loading
/// scene, a turret that kills the waves, the summary, and the menu showing the level's stars.
/// </summary>
public class PlayTests : GameTest
{
    [Fact]
    public void TheFirstEveningPlaysFromTheMenuThroughALevelAndBack()
    {
        host = new GameHost(false);
        host.Start();
        using (StringReader script = new StringReader(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "play.txt"))))
            host.Run(script);

        string[] scenes = log.Where(l => l.StartsWith("[scene]")).ToArray();
        Assert.Equal(new[] { "[scene] loader", "[scene] gameMenu", "[scene] Intro", "[scene] loading1", "[scene] gameMenu", "[scene] loading1", "[scene] level01", "[scene] gameMenu" }, scenes);
        Assert.Contains("[text] FloatingText(Clone)/Text: -80", log);
        Assert.Contains(log, l => l.StartsWith("[text] GuiCamera/MoneyIndicator/Group/MoneyLabel: ") && int.Parse(l.Split(' ').Last()) > 200);
        Assert.Contains("[text] SummaryScreen(Clone)/ResultText: You Win!", log);
        Assert.Contains("[state] PanelManager/Act1/Map/Page1/Level1/Stars/Star1: Lit", log);
        Assert.False(log.Any(l => l.StartsWith("Exception")), string.Join("\n", log.Where(l => l.StartsWith("Exception"))));
        Assert.True(Engine.QuitRequested);
    }
}
