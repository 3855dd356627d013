using System;
using UnityEngine;

/// <summary>
/// A sound on an object. It plays at its own volume times its group's volume.
/// </summary>
public class AudioItem : MonoBehaviour
{
    AudioSource m_source;
    Func<float> m_groupVolume;
    float m_volume = 1f;

    public static AudioItem Create(string path, GameObject owner, Func<float> groupVolume)
    {
        AudioItem item = owner.AddComponent<AudioItem>();
        item.m_source = owner.AddComponent<AudioSource>();
        item.m_source.clip = Resources.Load(path) as AudioClip;
        item.m_groupVolume = groupVolume;
        item.UpdateVolume();
        return item;
    }

    public float volume
    {
        get { return m_volume; }
        set
        {
            m_volume = value;
            UpdateVolume();
        }
    }

    public float length { get { return m_source.clip != null ? m_source.clip.length : 0f; } }
    public float time { get { return m_source.time; } }

    /// <summary>
    /// Plays the sound unless it is playing already; then it goes on at its new volume.
    /// </summary>
    public void Continue()
    {
        if (!m_source.isPlaying)
        {
            m_source.Play();
        }
    }

    void Update()
    {
        UpdateVolume();
    }

    void UpdateVolume()
    {
        m_source.volume = m_volume * m_groupVolume();
    }
}
