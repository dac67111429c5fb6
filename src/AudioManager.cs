using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects, music tracks kept by path and one background music; clips come from
/// Resources by path, and a path with no clip plays nothing. Kept across pages.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_Instance;

    private Dictionary<string, AudioSource> m_Musics = new Dictionary<string, AudioSource>();

    private AudioSource m_BgMusic;

    public static AudioManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<AudioManager>();
                // The saved sound setting ("audio": 0 muted, 1 on) holds from the first sound.
                AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
            }
            return m_Instance;
        }
    }

    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip)
        {
            StartCoroutine(PlayEffect(clip, volume, delay));
        }
    }

    private IEnumerator PlayEffect(AudioClip clip, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.Play();
        yield return new WaitForSeconds(clip.length);
        Destroy(source);
    }

    /// <summary>
    /// Plays a track that StopMusicByPath can stop; with stopOther the other tracks stop first.
    /// </summary>
    public void PlayMusic(string path, float volume = 1f, bool loop = true, bool stopOther = true)
    {
        if (stopOther)
        {
            foreach (AudioSource music in m_Musics.Values)
            {
                Destroy(music);
            }
            m_Musics.Clear();
        }
        StopMusicByPath(path);
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.loop = loop;
            source.Play();
            m_Musics[path] = source;
        }
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (m_Musics.TryGetValue(path, out source))
        {
            source.Stop();
            Destroy(source);
            m_Musics.Remove(path);
        }
    }

    public void PlayBgMusic(AudioClip clip)
    {
        if (m_BgMusic == null)
        {
            m_BgMusic = gameObject.AddComponent<AudioSource>();
            m_BgMusic.loop = true;
        }
        m_BgMusic.clip = clip;
        m_BgMusic.Play();
    }
}
