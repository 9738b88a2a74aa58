/*
 * Plays the assigned clip on this object's AudioSource at a volume read from PlayerPrefs. When
 * AttackerSpawner reports a finished wave, it crossfades to that wave's clip: the current source
 * fades to zero and is destroyed, while a newly added AudioSource on the same object fades up to
 * the old volume. Each fade runs as its own coroutine timed by real time, so Time.timeScale does
 * not affect it.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class WaveMusic
{
    public int wave;
    /// <summary>
    /// Crossfade length in seconds, defaulting to 1.
    /// </summary>
    public float fadeTime;
    public AudioClip clip;

    public WaveMusic()
    {
        fadeTime = 1f;
    }
}

[Serializable]
[RequireComponent(typeof(AudioSource))]
public class AudioStreaming : MonoBehaviour
{
    public AudioClip clip;
    public WaveMusic[] waveMusic;

    public AudioStreaming()
    {
    }

    public virtual void OnApplicationPause(bool paused)
    {
        // Runs only on resume, so volumes and the external music check are re-applied after
        // returning to the app.
        if (!paused)
            SendMessage("SetupVolume");
    }

    public virtual void SetupVolume()
    {
        // Music volume is kept apart from AudioListener.volume, which carries the SoundVolume
        // setting.
        audio.ignoreListenerVolume = true;
        audio.volume = PlayerPrefs.GetFloat("MusicVolume", 0.6f);
        AudioListener.volume = PlayerPrefs.GetFloat("SoundVolume", 1f);
        // When external music is playing, the game music stops and its saved volume becomes 0,
        // with the previous value kept under MusicVolume_muted.
        if (IPodMusicChecker.IsIpodMusicPlaying())
        {
            audio.Stop();
            PlayerPrefs.SetFloat("MusicVolume_muted", audio.volume);
            PlayerPrefs.SetFloat("MusicVolume", 0);
            audio.volume = 0;
        }
        else
            if (!audio.isPlaying)
                audio.Play();
    }

    public virtual void Start()
    {
        // With no clip, nothing is set up and no wave listener is registered.
        if (!clip)
            return;
        SetupVolume();
        audio.clip = clip;
        if (!audio.mute)
            audio.Play();
        if (AttackerSpawner.instance)
            AttackerSpawner.instance.AddWaveFinishedListener(OnWaveFinished);
    }

    public virtual void OnWaveFinished(int wave)
    {
        WaveMusic waveMusic;
        AudioClip audioClip;
        float volume;
        AudioSource audioSource;
        var i = 0;
        var count = this.waveMusic.Length;
        while (i < count)
        {
            waveMusic = this.waveMusic[i];
            // Only the first entry for a wave is used. A null clip falls back to the default clip,
            // and if that clip is already playing nothing changes.
            if (waveMusic.wave == wave)
            {
                audioClip = waveMusic.clip;
                if (audioClip == null)
                    audioClip = clip;
                if (audioClip == audio.clip)
                    return;
                // The old volume becomes the target for the new source, so the crossfade ends at
                // the same level.
                volume = audio.volume;
                FadeVolume(audio, 0, waveMusic.fadeTime, true);
                audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.clip = audioClip;
                audioSource.volume = 0;
                audioSource.loop = audio.loop;
                audioSource.ignoreListenerVolume = true;
                audioSource.Play();
                FadeVolume(audioSource, volume, waveMusic.fadeTime, false);
                break;
            }
            i++;
        }
    }

    public virtual void FadeVolume(float v, float t)
    {
        FadeVolume(audio, v, t, false);
    }

    public virtual void FadeVolume(AudioSource source, float v, float t, bool removeSource)
    {
        var fadeVolumeState = new FadeVolumeState(source, v, t, removeSource);
        StartCoroutine(new FadeVolumeRoutine(this, fadeVolumeState).Invoke());
    }

    public virtual void Main()
    {
    }

    [Serializable]
    internal class FadeVolumeState
    {
        internal float endTime;

        internal AudioSource source;

        internal float targetVolume;

        internal float duration;

        internal bool removeSource;

        public FadeVolumeState(AudioSource source, float v, float t, bool removeSource)
        {
            this.source = source;
            targetVolume = v;
            duration = t;
            this.removeSource = removeSource;
            endTime = Time.realtimeSinceStartup + duration;
        }
    }

    [Serializable]
    internal class FadeVolumeRoutine
    {
        internal AudioStreaming owner;

        internal FadeVolumeState fadeVolume;

        public FadeVolumeRoutine(AudioStreaming owner, FadeVolumeState fadeVolume)
        {
            this.owner = owner;
            this.fadeVolume = fadeVolume;
        }

        public IEnumerator Invoke()
        {
            float start = fadeVolume.source ? fadeVolume.source.volume : owner.audio.volume;
            // A zero duration sets endTime to the current time, so the loop body never runs and no
            // division by zero occurs.
            for (; Time.realtimeSinceStartup < fadeVolume.endTime;)
            {
                // dt is the elapsed fraction of the fade. With duration 2 and endTime 10, at time
                // 9 dt = 1 - 1/2 = 0.5, halfway between start and target.
                var dt = 1 - (fadeVolume.endTime - Time.realtimeSinceStartup)/fadeVolume.duration;
                // Stops early if the source was destroyed during the fade.
                if (!fadeVolume.source)
                    break;
                fadeVolume.source.volume = Mathf.Lerp(start, fadeVolume.targetVolume, dt);
                yield return new WaitForEndOfFrame();
            }
            if (fadeVolume.removeSource)
                Destroy(fadeVolume.source);
        }
    }
}
