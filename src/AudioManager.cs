using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects at the volume the player set (the AudioVolume pref). A named
/// channel plays one sound at a time: a new one stops the one before it. Lives in the first scene
/// and is kept across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    private Dictionary<string, AudioSource> channels = new Dictionary<string, AudioSource>();

    public void Awake()
    {
        if (instance && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static float Volume
    {
        get { return PlayerPrefs.GetFloat("AudioVolume", 1f); }
    }

    public static AudioSource PlayClipAtPoint(AudioClip clip, Vector3 position)
    {
        return PlayClipAtPoint(clip, position, 1f);
    }

    /// <summary>
    /// Plays the clip once from a temporary object at position, destroyed when the clip ends.
    /// </summary>
    public static AudioSource PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
    {
        if (clip == null)
        {
            return null;
        }
        GameObject go = new GameObject("One shot audio " + clip.name);
        go.transform.position = position;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume * Volume;
        source.Play();
        Destroy(go, clip.length);
        return source;
    }

    /// <summary>
    /// Plays source on channel, stopping whatever the channel played before.
    /// </summary>
    public void Play(string channel, AudioSource source)
    {
        AudioSource playing;
        if (channels.TryGetValue(channel, out playing) && playing && playing != source && playing.isPlaying)
        {
            playing.Stop();
        }
        channels[channel] = source;
        source.volume = Volume;
        source.Play();
    }

    public AudioSource PlayClipAtPoint(string channel, AudioClip clip, Vector3 position, float volume)
    {
        AudioSource playing;
        if (channels.TryGetValue(channel, out playing) && playing && playing.isPlaying)
        {
            playing.Stop();
        }
        AudioSource source = PlayClipAtPoint(clip, position, volume);
        channels[channel] = source;
        return source;
    }
}
