using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings a sound plays with. A struct, so a copy can be changed without touching
/// AudioController.DefaultAudioData.
/// </summary>
public struct AudioSourceSettings
{
    public float Volume;
    public float Blend3DSound; // 0 - 2D, 1 - 3D
}

/// <summary>
/// A prepared sound: its clip, where it plays and with which settings.
/// </summary>
public class AudioSourceInfo
{
    public Vector3 Pos;
    public AudioClip Clip;
    public AudioSourceSettings SettingsSource;
}

/// <summary>
/// Plays sounds through a pool of AudioSources on one object that it creates in the scene. The
/// pool grows when every source is busy. A registered source is handed out for the caller's own
/// use and never taken for other sounds.
/// </summary>
public static class AudioController
{
    public static readonly AudioSourceSettings DefaultAudioData = new AudioSourceSettings { Volume = 1f, Blend3DSound = 1f };

    private static GameObject poolObject;
    private static readonly List<AudioSource> pool = new List<AudioSource>();
    private static readonly List<AudioSource> registered = new List<AudioSource>();

    public static void RegisterFreeSource(out AudioSource source)
    {
        source = GetFreeSource();
        registered.Add(source);
    }

    public static void PlaySound(AudioSourceInfo info)
    {
        Play(GetFreeSource(), info.Clip, info.Pos, info.SettingsSource);
    }

    /// <summary>
    /// A 3D sound unless blend3DSound says otherwise. sourceIndex -1 takes any free source of the
    /// pool; another value plays through that source of the pool.
    /// </summary>
    public static void PlaySoundAtPosition(AudioClip clip, Vector3 position, float blend3DSound = 1f, float volume = 1f, int sourceIndex = -1)
    {
        AudioSource source = sourceIndex < 0 ? GetFreeSource() : pool[sourceIndex];
        Play(source, clip, position, new AudioSourceSettings { Volume = volume, Blend3DSound = blend3DSound });
    }

    private static void Play(AudioSource source, AudioClip clip, Vector3 position, AudioSourceSettings settings)
    {
        source.transform.position = position;
        source.clip = clip;
        source.loop = false;
        source.volume = settings.Volume;
        source.spatialBlend = settings.Blend3DSound;
        source.Play();
    }

    private static AudioSource GetFreeSource()
    {
        // The pool lives in the scene, so a scene load starts a new one.
        if (poolObject == null)
        {
            poolObject = new GameObject("AudioController");
            pool.Clear();
            registered.Clear();
        }
        AudioSource free = pool.Find(s => !s.isPlaying && !registered.Contains(s));
        if (free == null)
        {
            GameObject holder = new GameObject("AudioSource" + pool.Count);
            holder.transform.SetParent(poolObject.transform, false);
            free = holder.AddComponent<AudioSource>();
            free.playOnAwake = false;
            pool.Add(free);
        }
        return free;
    }
}
