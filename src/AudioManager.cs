using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds: one background track, named tracks (voice lines, loops) that stay
/// findable by their path until they end or are stopped, and one-shot effects. Clips are loaded
/// with Resources.Load by path; a missing clip is silent and counts as already ended.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;

    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioManager>();
            }
            return _instance;
        }
    }

    private float _volume = 1f;
    private float _bgMusicVolume = 1f;
    private AudioSource _bgMusic;
    private readonly Dictionary<string, AudioSource> _music = new Dictionary<string, AudioSource>();
    private readonly List<AudioSource> _effects = new List<AudioSource>();
    // The volume each track or effect was asked for, before the master volume is applied.
    private readonly Dictionary<AudioSource, float> _asked = new Dictionary<AudioSource, float>();

    /// <summary>Master volume of tracks and effects, applied to what plays and what comes.</summary>
    public float volume
    {
        set
        {
            _volume = value;
            foreach (KeyValuePair<AudioSource, float> pair in _asked)
            {
                pair.Key.volume = pair.Value * _volume;
            }
        }
    }

    public float bgMusicVolume
    {
        set
        {
            _bgMusicVolume = value;
            if (_bgMusic != null)
            {
                _bgMusic.volume = value;
            }
        }
    }

    /// <summary>Replaces the background track.</summary>
    public void PlayBgMusic(string path, bool loop = false)
    {
        Release(_bgMusic);
        _bgMusic = CreateSource(path, loop);
        _bgMusic.volume = _bgMusicVolume;
        _bgMusic.Play();
    }

    /// <summary>Plays a named track, restarting it if it is already playing.</summary>
    public void PlayMusic(string path, float volume = 1f, bool loop = false, bool stopOthers = false)
    {
        if (stopOthers)
        {
            StopAll(false);
        }
        StopMusicByPath(path);
        AudioSource source = CreateSource(path, loop);
        Ask(source, volume);
        _music[path] = source;
        source.Play();
    }

    /// <summary>Plays a one-shot effect, after delay seconds when one is given.</summary>
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        if (delay > 0f)
        {
            StartCoroutine(PlaySoundEffectLater(path, volume, delay));
            return;
        }
        AudioSource source = CreateSource(path, false);
        Ask(source, volume);
        _effects.Add(source);
        source.Play();
    }

    private IEnumerator PlaySoundEffectLater(string path, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlaySoundEffect(path, volume);
    }

    /// <summary>The source still playing that path, or null once it has ended or was stopped.</summary>
    public AudioSource GetMusicByPath(string path)
    {
        AudioSource source;
        if (_music.TryGetValue(path, out source) && source != null && source.isPlaying)
        {
            return source;
        }
        return null;
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (_music.TryGetValue(path, out source))
        {
            _music.Remove(path);
            Release(source);
        }
    }

    /// <summary>Stops every track and effect, and the background track too unless told not to.</summary>
    public void StopAll(bool includeBgMusic = true)
    {
        foreach (AudioSource source in _music.Values)
        {
            Release(source);
        }
        _music.Clear();
        foreach (AudioSource source in _effects)
        {
            Release(source);
        }
        _effects.Clear();
        if (includeBgMusic)
        {
            Release(_bgMusic);
            _bgMusic = null;
        }
    }

    private AudioSource CreateSource(string path, bool loop)
    {
        GameObject go = new GameObject(path);
        go.transform.SetParent(transform);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(path);
        source.loop = loop;
        return source;
    }

    private void Ask(AudioSource source, float volume)
    {
        _asked[source] = volume;
        source.volume = volume * _volume;
    }

    private void Release(AudioSource source)
    {
        if (source == null)
        {
            return;
        }
        source.Stop();
        _asked.Remove(source);
        Destroy(source.gameObject);
    }

    void Update()
    {
        // Ended tracks and effects are dropped, so a path no longer finds them.
        foreach (string path in new List<string>(_music.Keys))
        {
            if (!_music[path].isPlaying)
            {
                StopMusicByPath(path);
            }
        }
        for (int i = _effects.Count - 1; i >= 0; i--)
        {
            if (!_effects[i].isPlaying)
            {
                Release(_effects[i]);
                _effects.RemoveAt(i);
            }
        }
    }
}
