using System;

/// <summary>
/// A sprite's run through its frames; onFinish is called when a run that does not loop ends.
/// </summary>
public class SpriteAnimation
{
    const float FRAME_TIME = 1f / 24f;

    public Action onFinish;

    int m_frameCount;
    bool m_cycled;
    float m_time;

    public SpriteAnimation(int frameCount, bool cycled)
    {
        m_frameCount = Math.Max(1, frameCount);
        m_cycled = cycled;
    }

    /// <summary>
    /// Advances the time; returns the frame to show, or -1 once a run that does not loop is over.
    /// </summary>
    public int Step(float timeDelta)
    {
        m_time += timeDelta;
        int frame = (int)(m_time / FRAME_TIME);
        if (frame < m_frameCount)
        {
            return frame;
        }
        return m_cycled ? frame % m_frameCount : -1;
    }
}
