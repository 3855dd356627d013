/*
 * Drives the options dialogs with drags, clicks and keys, and checks the live values in
 * AudioSystem, Screen, App and the profile as well as what OK saves. Sliders, the window mode and
 * the cursor take effect while the dialog is open. OK saves them, while Cancel or Escape restores
 * the values the dialog opened with.
 */
using Xunit;

public class OptionsTests
{
    [Fact]
    public void ADraggedVolumeAndTheDifficultyAreSavedByOk()
    {
        Play.Start("options");
        // A drag to x=900 gives a music volume of 0.75. The number sprite shows frame 7, and the
        // slider sound plays at the new volume.
        Play.Run("drag sliderMusicVolume 900 900");
        Assert.Equal(0.75f, AudioSystem.MusicVolume);
        Assert.Contains("frame=7", Play.Line("options/sliderMusicVolume/spriteNumbers"));
        Assert.Contains("audio=options_slider playing volume=0.75", Play.Line("options"));
        // Checking Expert saves gameType 2, and the 0.3 s wait lets the dialog finish closing.
        Play.Run("click checkBoxExpert", "click buttonOK", "wait 0.3");
        Assert.Null(Play.Line("options"));
        Assert.Equal("0.75", Play.Saved()["musicVolume"]);
        Assert.Equal("2", Play.Saved()["gameType"]);
    }

    [Fact]
    public void TheDifficultyBoxesAreRadioButtons()
    {
        // The unknown gameType 7 shows as Regular. A second click on a checked box leaves it on,
        // so exactly one box stays checked.
        Play.Start("options", "gameType=7");
        Assert.Contains("check=on", Play.Line("options/checkBoxRegular"));
        Play.Run("click checkBoxCasual", "click checkBoxCasual");
        Assert.Contains("check=off", Play.Line("options/checkBoxRegular"));
        Assert.Contains("check=on", Play.Line("options/checkBoxCasual"));
        Assert.Contains("check=off", Play.Line("options/checkBoxExpert"));
    }

    [Fact]
    public void CancelPutsBackTheVolumesTheWindowModeAndTheCursor()
    {
        Play.Start("options");
        // A drag to x=700 gives a sound volume of 0.25, and the fullscreen change reaches both
        // Screen and the profile at once.
        Play.Run("drag sliderSoundVolume 700 800", "click fullScreenCheckBox", "click customCursorCheckBox");
        Assert.Equal(0.25f, AudioSystem.SoundVolume);
        Assert.True(UnityEngine.Screen.fullScreen);
        Assert.True(Profiles.current.options.fullScreen);
        Assert.True(App.useSystemCursor);
        // Cancel brings back 0.8, windowed mode and the custom cursor, and the fade ignores the
        // mouse while the dialog closes.
        Play.Run("click buttonCancel");
        Assert.Equal(0.8f, AudioSystem.SoundVolume);
        Assert.False(UnityEngine.Screen.fullScreen);
        Assert.False(App.useSystemCursor);
        Assert.Contains("ignoreMouse", Play.Line("options/fade"));
    }

    [Fact]
    public void EscapeCancelsTheIosDialogAndNothingActsWhileItCloses()
    {
        Play.Start("options_ios");
        // In the iOS dialog, Escape acts as Cancel, so the voice volume goes back to 0.8.
        Play.Run("drag sliderVoiceVolume 1000 600", "key Escape");
        Assert.Equal(0.8f, Profiles.current.options.voiceVolume);

        Play.Start("options");
        // The ambient value that OK keeps (0 after the drag) survives the Escape pressed while the
        // dialog is closing.
        Play.Run("drag sliderAmbientVolume 600 700", "click buttonOK", "key Escape");
        Assert.Equal(0f, Profiles.current.options.interNoiseVolume);
    }

    [Fact]
    public void AModeChangeFromOutsideReachesTheBoxAndTheProfile()
    {
        Play.Start("options");
        // A fullscreen switch made outside the dialog updates both the checkbox and the profile.
        Play.Run("fullscreen on");
        Assert.Contains("check=on", Play.Line("options/fullScreenCheckBox"));
        Assert.True(Profiles.current.options.fullScreen);
    }

    [Fact]
    public void LanguageOpensOverTheDialogAndEscapeClosesOnlyIt()
    {
        Play.Start("options");
        // Escape closes only the language dialog opened on top, and the options dialog stays open.
        Play.Run("click buttonLanguage", "wait 0.3", "key Escape", "wait 0.3");
        Assert.Null(Play.Line("language_options"));
        Assert.NotNull(Play.Line("options"));
    }
}
