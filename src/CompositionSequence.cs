using System;

/// <summary>
/// A sprite animation shown for one run; onFinish is called at its end.
/// </summary>
public class CompositionSequence : Sprite
{
    public Action<CompositionSequence> onFinish;

    public void ShowAndPlay()
    {
        Show();
        PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
        {
            if (onFinish != null)
            {
                onFinish(this);
            }
        };
    }

    public void StopAndHide()
    {
        StopAnimation();
        Hide();
    }
}
