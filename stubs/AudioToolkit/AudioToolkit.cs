// Stands in for the Audio toolkit's AudioController and AudioObject (a sound device): sounds keep their state, nothing is heard.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    /// <summary>The host's part: every audio id played (music too) since the last EngineHost.Reset.</summary>
    public static readonly List<string> Played = new List<string>();

    static AudioObject s_Music;

    static AudioController()
    {
        EngineHost.Resetting += () =>
        {
            Played.Clear();
            s_Music = null;
        };
    }

    public static AudioObject Play(string audioID)
    {
        return Play(audioID, 1f);
    }

    public static AudioObject Play(string audioID, float volume, float delay = 0, float startTime = 0)
    {
        Played.Add(audioID);
        return new GameObject(audioID).AddComponent<AudioObject>();
    }

    // A new music track stops the one playing.
    public static AudioObject PlayMusic(string audioID, float volume = 1, float delay = 0, float startTime = 0)
    {
        if (s_Music)
            s_Music.Stop();
        return s_Music = Play(audioID, volume, delay, startTime);
    }
}

/// <summary>A sound that plays until stopped or faded out, then removes its object.</summary>
public class AudioObject : MonoBehaviour
{
    bool m_Paused, m_Stopped;
    float m_FadeLeft = -1f;

    public void FadeOut(float fadeOutTime)
    {
        if (fadeOutTime <= 0f)
            Stop();
        else if (m_FadeLeft < 0f || fadeOutTime < m_FadeLeft)
            m_FadeLeft = fadeOutTime;
    }

    public void Pause()
    {
        m_Paused = true;
    }

    public void Unpause()
    {
        m_Paused = false;
    }

    public void Stop()
    {
        if (m_Stopped)
            return;
        m_Stopped = true;
        Destroy(gameObject);
    }

    void Update()
    {
        if (m_FadeLeft >= 0f && !m_Paused && !m_Stopped)
        {
            m_FadeLeft -= Time.deltaTime;
            if (m_FadeLeft <= 0f)
                Stop();
        }
    }
}
