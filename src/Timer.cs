using System;
using UnityEngine;

/// <summary>
/// Fires onFire after delay seconds of game time, and again every delay if repeating. Destroying
/// the component stops it; an onFire set to null silences it.
/// </summary>
public class Timer : MonoBehaviour
{
    public float delay;
    public bool repeat;
    public Action<Timer> onFire;

    float m_elapsed;

    void Update()
    {
        m_elapsed += Time.deltaTime;
        if (m_elapsed < delay)
        {
            return;
        }
        m_elapsed = delay > 0 ? m_elapsed - delay : 0;
        if (!repeat)
        {
            Destroy(this);
        }
        if (onFire != null)
        {
            onFire(this);
        }
    }
}
