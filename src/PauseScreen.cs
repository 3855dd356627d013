/*
 * Pause overlay that shows the localized APP_PAUSE text, exposes itself through a static instance
 * while active, and fades that text over 0.25 seconds together with the screen.
 */
using UnityEngine;

public class PauseScreen : Screen
{
    /// <summary>
    /// Set in Awake and cleared in OnLeave.
    /// </summary>
    public static PauseScreen instance = null;

    [SerializeField] TextMesh m_text;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public override void Start()
    {
        base.Start();
        m_text.text = Localization.GetString("APP_PAUSE", "common");
        z -= 500;
    }

    public override void OnLeave()
    {
        base.OnLeave();
        instance = null;
    }

    public override void FadeIn(float to)
    {
        base.FadeIn(to);
        ComponentExtensions.FadeInOldWay(m_text, to, 0.25f);
    }

    public override void FadeOut()
    {
        base.FadeOut();
        ComponentExtensions.FadeOutOldWay(m_text, 0.25f);
    }
}
