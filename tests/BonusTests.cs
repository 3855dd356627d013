/*
 * Drives the bonus screen with scripted clicks and waits, then checks the scene dump, the picture
 * folder, the wallpaper file and registry, and the console log. Start opens the bonus scene and
 * points XDG_PICTURES_DIR at a folder under Play.Home, so copied pictures land where the test can
 * look for them. Start never creates that folder: tests that expect a successful copy create it
 * themselves, and the failed-copy test depends on its absence.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

public class BonusTests
{
    static void Start(string pictures)
    {
        Play.Start("bonus");
        Environment.SetEnvironmentVariable("XDG_PICTURES_DIR", Path.Combine(Play.Home, pictures));
    }

    [Fact]
    public void ArtIsBrowsedCopiedAndSetAsWallpaperAndTheMusicRollsOver()
    {
        Start("Pictures");
        Directory.CreateDirectory(Path.Combine(Play.Home, "Pictures"));
        // Opened straight from Start, the bonus scene shows no in-game panel.
        Assert.Null(Play.Line("bonus/ingamePanel"));
        // The position goes from art 1 to 3 and back to 2, so concept_art_2 is the only picture
        // left in the viewer and the one copied.
        Play.Run("click btnNext", "click btnNext", "click btnPrev", "wait 0.3", "click btnCopy");
        Assert.Contains("texture=concept_art_2", Play.Line("bonus/imageConceptViewer/concept_art_2"));
        Assert.Null(Play.Line("bonus/imageConceptViewer/concept_art_3"));
        Assert.True(File.Exists(Path.Combine(Play.Home, "Pictures/concept_art_2.jpg")));
        Assert.Contains("Saved to:", Play.Line("message_dialog/text"));

        // In wallpaper mode, one Next selects wallpaper_2. Setting it is checked three ways: the
        // .wallpaper file in the home folder, the WallpaperStyle registry value and the dialog
        // text.
        Play.Run("click btnWallpaters", "click btnNext", "click btnSet1");
        Assert.EndsWith("wallpapers/wallpaper_2.bmp\n", File.ReadAllText(Path.Combine(Play.Home, ".wallpaper")));
        Assert.Equal("2", Registry.GetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "WallpaperStyle", null));
        Assert.Contains("The wallpaper has been set.", Play.Line("message_dialog/text"));

        // Two Nexts select track_3. At 2.9 s it is still playing with the progress fill at width
        // 41. By 3.1 s playback has moved on to track_1, so the player goes round from the last
        // track to the first, and the highlighted title moves with it.
        Play.Run("click btnMusic", "click btnNext", "click btnNext", "click btnPlay", "wait 2.9");
        Assert.Contains("audio=track_3 playing", Play.Line("music"));
        Assert.Contains("width=41", Play.Line("bonus/musicPlayer/slider/fill"));
        Play.Run("wait 0.2");
        Assert.Contains("audio=track_1 playing", Play.Line("music"));
        Assert.Contains("color=RGBA(1, 0.47, 0, 1)", Play.Line("bonus/musicPlayer/track_name_1"));
        Assert.Contains("color=RGBA(1, 1, 1, 1)", Play.Line("bonus/musicPlayer/track_name_3"));
        // Pause leaves no music line in the dump.
        Play.Run("click btnPause");
        Assert.Null(Play.Line("music"));
        Play.Run("click btnHome");
        Assert.NotNull(Play.Line("main_menu"));
    }

    [Fact]
    public void TheArrowsFollowTheModeAndThePosition()
    {
        Start("Pictures");
        // Each mode keeps its own position. Pictures start at the first item (Prev disabled), and
        // two Nexts reach the last (Next disabled). Music starts at its first item again. Going
        // back to concept art brings back its last position, so Next is disabled and Prev is
        // enabled.
        Assert.Contains("disabled", Play.Line("bonus/btnPrev"));
        Assert.DoesNotContain("disabled", Play.Line("bonus/btnNext"));
        Play.Run("click btnNext", "click btnNext");
        Assert.Contains("disabled", Play.Line("bonus/btnNext"));
        Play.Run("click btnMusic");
        Assert.Contains("disabled", Play.Line("bonus/btnPrev"));
        Assert.DoesNotContain("disabled", Play.Line("bonus/btnNext"));
        Play.Run("click btnNext", "click btnConceptArt");
        Assert.Contains("disabled", Play.Line("bonus/btnNext"));
        Assert.DoesNotContain("disabled", Play.Line("bonus/btnPrev"));
    }

    [Fact]
    public void ALongSavePathIsBrokenAfterABackslash()
    {
        // The long folder name makes the save message wrap. The assertion expects the break right
        // after the separator that ends the folder name, before concept_art_1.jpg.
        string folder = "a_folder_with_a_rather_long_name_for_the_pictures";
        Start(folder);
        Directory.CreateDirectory(Path.Combine(Play.Home, folder));
        Play.Run("click btnCopy");
        Assert.Contains(folder + "\\\\nconcept_art_1.jpg\"", Play.Line("message_dialog/text"));
    }

    [Fact]
    public void AFailedCopyIsOnlyLogged()
    {
        // The "missing" folder is never created, so the copy throws DirectoryNotFoundException.
        // That exception only reaches the console with a LOG prefix, and no dialog opens.
        Start("missing");
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        // The finally block puts the real console writer back even if Run throws, so later tests
        // do not write into this StringWriter.
        try
        {
            Play.Run("click btnCopy");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("LOG: System.IO.DirectoryNotFoundException", log.ToString());
        Assert.Null(Play.Line("message_dialog"));
    }
}
