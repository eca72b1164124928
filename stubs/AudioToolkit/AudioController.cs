// Stand-in for the audio toolkit's AudioController: keeps categories, items, volumes and what is playing; makes no sound.
using System.Collections.Generic;
using UnityEngine;

public class AudioCategory
{
    public float Volume = 1f;
    public AudioCategory parentCategory;

    public void UnloadAllAudioClips()
    {
    }
}

public class AudioItem
{
    public float Volume = 1f;

    public void UnloadAudioClip()
    {
    }
}

public static class AudioController
{
    // Categories and items come from the scene's audio setup; here each is made, at full volume, when first named.
    private static readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();
    private static readonly Dictionary<string, AudioItem> items = new Dictionary<string, AudioItem>();
    private static readonly HashSet<string> playing = new HashSet<string>();
    private static string music;
    private static bool playlistPlaying;

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Register()
    {
        EngineHooks.Reset += () =>
        {
            categories.Clear();
            items.Clear();
            playing.Clear();
            music = null;
            playlistPlaying = false;
        };
    }

    public static AudioCategory GetCategory(string name)
    {
        if (!categories.TryGetValue(name, out AudioCategory c))
        {
            categories[name] = c = new AudioCategory();
        }
        return c;
    }

    public static AudioItem GetAudioItem(string name)
    {
        if (!items.TryGetValue(name, out AudioItem item))
        {
            items[name] = item = new AudioItem();
        }
        return item;
    }

    public static void RemoveCategory(string name) => categories.Remove(name);

    public static void RemoveAudioItem(string name) => items.Remove(name);

    public static void Play(string name) => playing.Add(name);

    public static void Play(string name, float volume, float delay = 0f, float startTime = 0f) => playing.Add(name);

    // Music replaces whatever music or playlist was on.
    public static void PlayMusic(string name, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        if (music != null)
        {
            playing.Remove(music);
        }
        music = name;
        playlistPlaying = false;
        playing.Add(name);
    }

    public static void PlayMusicPlaylist(string name)
    {
        if (music != null)
        {
            playing.Remove(music);
        }
        music = null;
        playlistPlaying = true;
    }

    public static bool IsPlaying(string name) => playing.Contains(name);

    public static bool IsPlaylistPlaying() => playlistPlaying;

    public static void Stop(string name) => playing.Remove(name);

    // Which items belong to a category is part of the absent audio setup, so no item is known to stop.
    public static void StopCategory(string name, float fadeOut = 0f)
    {
    }
}
