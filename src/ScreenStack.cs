using System.Collections.Generic;

/// <summary>
/// The open screens, the last one on top: it is drawn over the others and is the only one that
/// gets DoUpdate.
/// </summary>
public class ScreenStack
{
    List<Screen> m_screens = new List<Screen>();

    public Screen top { get { return m_screens.Count > 0 ? m_screens[m_screens.Count - 1] : null; } }

    /// <summary>
    /// The screen goes on top at the depth of the one below, and fades in.
    /// </summary>
    public void Push(Screen screen)
    {
        if (top != null)
        {
            screen.z = top.z;
        }
        screen.m_screenStack = this;
        m_screens.Add(screen);
        screen.FadeIn(1f);
    }

    /// <summary>
    /// The screen leaves the stack and fades out; then OnLeave removes it.
    /// </summary>
    public void Pop(Screen screen)
    {
        if (!m_screens.Remove(screen))
        {
            return;
        }
        screen.m_screenStack = null;
        screen.FadeOut();
        screen.AddTimer(Screen.FADE_TIME, t => screen.OnLeave());
    }

    public void DoUpdate(float timeDelta)
    {
        m_screens.RemoveAll(s => s == null);
        if (top != null)
        {
            top.DoUpdate(timeDelta);
        }
    }
}
