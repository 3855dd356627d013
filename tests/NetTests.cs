/*
 * Plays the 17_mg_net minigame, where every round is won by dragging each item_i onto zone_i. The
 * tests check the step counter in GameState, the visible layers and the saved completion flag.
 * READY is the save state in which the lamps can be applied. InsertLamps starts the scene with
 * that state and inserts the lamps, and Solve drags the first count items onto their matching
 * zones in index order.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class NetTests
{
    /// <summary>
    /// Without the 17_mouse_key_finded flag, as in the second test, the webs stay hidden and
    /// zoneFindMouseKey still has to be used.
    /// </summary>
    static readonly string[] READY = { "state.17_zoom_sphere_inserted=1", "state.17_mouse_key_finded=1", "inventory=17_lamps" };

    static void InsertLamps()
    {
        Play.Start("17_mg_net", READY);
        // The lamp item is clicked before the zone. Clicking the zone alone only shows the
        // "sockets are empty" hint.
        Play.Run("click 17_lamps", "click zoneApplyLamps", "wait 0.1");
    }

    static void Solve(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Play.Run("drag item_" + i + " zone_" + i);
        }
    }

    [Fact]
    public void TheLampsGoInAndThreeSolvedRoundsCompleteTheScene()
    {
        InsertLamps();
        // The lamps went in during the visit that laid out the preview: its set is the one in play.
        Assert.Equal(19, Regex.Matches(Game.Show(), "/web_").Count);
        Assert.Contains("hidden", Play.Line("17_mg_net/returnPortal"));
        Assert.Contains("visible", Play.Line("17_mg_net/zoneBack1"));
        Assert.Contains("visible", Play.Line("17_mg_net/containerBeam/web_0"));
        Assert.Null(Play.Line("17_mg_net/inventoryPanel"));
        Assert.NotNull(Play.Line("17_mg_net/minigamePanel"));
        // The rounds hold 10, 9 and 10 items. After round 1 and a 2.1 s wait, the step is 2 and
        // the big arrow shows. After the third round the scene is still open at 2.1 s and is
        // replaced by 17_zoom_machine 3.1 s later, with the completion flag saved.
        Solve(10);
        Play.Run("wait 2.1");
        Assert.Equal("2", GameState.Get("17_mg_net_current_step", 0));
        Assert.Contains("visible", Play.Line("17_mg_net/layerBigArrow"));
        Play.Run("wait 1.1");
        Solve(9);
        Play.Run("wait 3.2");
        Assert.Equal("3", GameState.Get("17_mg_net_current_step", 0));
        Solve(10);
        Play.Run("wait 2.1");
        Assert.NotNull(Play.Line("17_mg_net"));
        Play.Run("wait 3.1");
        Assert.Null(Play.Line("17_mg_net"));
        Assert.NotNull(Play.Line("17_zoom_machine"));
        Assert.Equal("1", Play.Saved()["state.17_mg_net_complete"]);
    }

    [Fact]
    public void BeforeTheLampsTheDiaryTheKeyAndTheTipsWork()
    {
        Play.Start("17_mg_net", "state.17_zoom_sphere_inserted=1", "inventory=17_lamps");
        Assert.Contains("hidden", Play.Line("17_mg_net/containerBeam/web_0"));
        Assert.Contains("pos=(1400, 150, 0)", Play.Line("17_mg_net/containerRunner/item_0"));
        // The tip zone explains that the screen is dark. The diary page then opens a Chapter 4
        // dialog, and OK adds chapter_04 to the journal.
        Play.Run("click zoneTipDisplay");
        Assert.Contains("The screen is dark", Play.Line("message_dialog/text"));
        Play.Run("wait 3.3", "click zoneFindDiary");
        Assert.Contains("Chapter 4", Play.Line("message_dialog/text"));
        Play.Run("click buttonOK", "wait 1.2");
        Assert.Contains("hidden", Play.Line("17_mg_net/layerPageDiary"));
        Assert.Contains("chapter_04", Profiles.current.journal.chapters);
        // Picking up the mouse key removes its layer, puts 17_mouse_key in the inventory and sets
        // the state flag that READY contains.
        Play.Run("click zoneFindMouseKey");
        Assert.Null(Play.Line("17_mg_net/layerMouseKey"));
        Assert.NotNull(Play.Line("17_mg_net/inventoryPanel/17_mouse_key"));
        Assert.True(GameState.Has("17_mouse_key_finded"));

        // On the next visit the finished diary task restores its result without the postcard,
        // and the lamps zone shows.
        Play.Run("load 17_mg_net");
        Assert.Null(Play.Line("message_dialog"));
        Assert.Contains("hidden", Play.Line("17_mg_net/layerPageDiary"));
        Assert.Contains("hidden", Play.Line("17_mg_net/zoneFindMouseKey"));
        Assert.Contains("visible", Play.Line("17_mg_net/zoneApplyLamps"));
        Play.Run("click zoneApplyLamps");
        Assert.Contains("sockets are empty", Play.Line("message_dialog/text"));
    }

    [Fact]
    public void DragsStayInTheCircleAndSnapToFreeCellsWithWebColours()
    {
        InsertLamps();
        // A drop outside the circle is pulled back onto it: x goes from 1400 to 1295 while y stays
        // at 560.
        Play.Run("drag item_0 1400 560");
        Assert.Contains("pos=(1295, 560, 0)", Play.Line("17_mg_net/containerRunner/item_0"));
        // On its own zone, item_0 snaps to the cell at (825, 860).
        Play.Run("drag item_0 zone_0", "drag item_1 zone_1");
        Assert.Contains("pos=(825, 860,", Play.Line("17_mg_net/containerRunner/item_0"));
        // A drop at (560, 640) snaps to the free cell at (539.68, 652.71). A drop at (660, 790)
        // stays where it was dropped, so item_3 is left loose.
        Play.Run("drag item_2 560 640");
        Assert.Contains("pos=(539.68, 652.71,", Play.Line("17_mg_net/containerRunner/item_2"));
        Play.Run("drag item_3 660 790");
        Assert.Contains("pos=(660, 790,", Play.Line("17_mg_net/containerRunner/item_3"));

        // item_0 links to 1 (placed in a linked cell: white) and 6 (loose: red).
        List<string> colours = new List<string>();
        foreach (string line in Game.Show().Split('\n'))
        {
            if (line.Contains("/web_") && line.Contains(" visible")) colours.Add(line.Contains("color=RGBA(1, 0, 0, 1)") ? "red" : "white");
        }
        Assert.Equal("white", colours[0]);
        Assert.Equal("red", colours[1]);
    }

    [Fact]
    public void AWrongPlacementDoesNotWinAndTheRoundSurvivesLeaving()
    {
        InsertLamps();
        // Items 3 and 5 swap zones and every other item is placed right, so after the wait the
        // step is still 1.
        Play.Run("drag item_3 zone_5", "drag item_5 zone_3");
        for (int i = 0; i < 10; i++)
        {
            if (i != 3 && i != 5) Play.Run("drag item_" + i + " zone_" + i);
        }
        Play.Run("wait 2.1");
        Assert.Equal("1", GameState.Get("17_mg_net_current_step", 0));
        // Leaving through zoneBack2 and loading the scene again keeps the round in progress:
        // zoneBack1 and the big star are still visible.
        Play.Run("click zoneBack2");
        Assert.NotNull(Play.Line("17_zoom_machine"));
        Play.Run("load 17_mg_net");
        Assert.Contains("visible", Play.Line("17_mg_net/zoneBack1"));
        Assert.Contains("visible", Play.Line("17_mg_net/layerBigStar"));
        // Skip alone is enough to set the completion flag.
        Play.Run("click buttonSkip");
        Assert.True(GameState.Has("17_mg_net_complete"));
    }
}
