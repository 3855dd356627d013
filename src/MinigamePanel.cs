using UnityEngine;

/// <summary>
/// The panel shown while a minigame is played; its skip button skips the minigame.
/// </summary>
public class MinigamePanel : GenericPanel<MinigamePanel>
{
    [SerializeField] Button m_buttonSkip;

    protected override void Awake()
    {
        base.Awake();
        m_buttonSkip.onMouseClick += responder =>
        {
            if (MinigameScene.current != null && MinigameScene.current.readyToPlay)
            {
                MinigameScene.current.OnSkip();
            }
        };
    }
}
