/*
 * Checks that losing focus twice opens exactly one localized pause overlay, and that getting focus
 * back fades it out and clears PauseScreen.instance.
 */
using Xunit;

public class PauseTests
{
    [Fact]
    public void FocusLossOpensTheLocalizedOverlayAndFocusBackClosesIt()
    {
        Play.Start("options");
        Play.Run("wait 0.3", "focus off", "wait 0.3", "focus off");
        Assert.NotNull(PauseScreen.instance);
        Assert.Contains("text=\"Game paused\" color=RGBA(1, 1, 1, 1) pos=(800, 600, -500)", Play.Line("pause/text"));
        Assert.Single(Game.Show().Split('\n'), line => line.StartsWith("pause "));
        // At 0.1 s the overlay is still fading (alpha 0.x). By 0.4 s it is gone.
        Play.Run("focus on", "wait 0.1");
        Assert.Contains("alpha=0.", Play.Line("pause"));
        Play.Run("wait 0.3");
        Assert.Null(PauseScreen.instance);
        Assert.Null(Play.Line("pause"));
    }
}
