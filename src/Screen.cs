using System;
using UnityEngine;
using vexillum;

/// <summary>
/// A screen of the game. On a ScreenStack only the top screen gets DoUpdate; a screen fades in
/// when pushed and fades out when popped, then OnLeave removes it.
/// </summary>
public class Screen : MonoBehaviourEx
{
    public const float FADE_TIME = 0.25f;

    protected internal ScreenStack m_screenStack;

    float m_alpha = 1f;
    float m_alphaTarget = 1f;

    public float alpha { get { return m_alpha; } }

    public virtual void Awake()
    {
        m_alpha = 0f;
        m_alphaTarget = 0f;
    }

    /// <summary>
    /// A screen that no stack holds (one that is part of a level) fades in by itself.
    /// </summary>
    public virtual void Start()
    {
        if (m_screenStack == null)
        {
            FadeIn(1f);
        }
    }

    public virtual void DoUpdate(float timeDelta)
    {
        StepFade(timeDelta);
    }

    public virtual void OnLeave()
    {
        Destroy(gameObject);
    }

    public virtual void FadeIn(float to)
    {
        m_alphaTarget = to;
    }

    public virtual void FadeOut()
    {
        m_alphaTarget = 0f;
    }

    void Update()
    {
        if (m_screenStack == null)
        {
            StepFade(Time.deltaTime);
        }
    }

    void StepFade(float timeDelta)
    {
        float step = timeDelta / FADE_TIME;
        m_alpha = m_alpha < m_alphaTarget ? Math.Min(m_alphaTarget, m_alpha + step) : Math.Max(m_alphaTarget, m_alpha - step);
    }
}
