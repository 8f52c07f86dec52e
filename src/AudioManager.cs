using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by clip name, one AudioSource per name under this object. The
/// background tracks loop and follow PlayerPrefs "Music"; every other clip follows "Sfx". As in
/// SettingScreenPopup and SoundStatus, 0 means on.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static readonly string[] MUSIC = { "MainAudio", "Gameplay" };

    private Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();

    /// <summary>
    /// A background track that is already playing goes on; an effect starts again.
    /// </summary>
    public void PlaySound(string pName)
    {
        bool isMusic = System.Array.IndexOf(MUSIC, pName) >= 0;
        if (PlayerPrefs.GetInt(isMusic ? "Music" : "Sfx") != (int)SoundStatus.SoundOn)
            return;

        AudioSource source;
        if (!_sources.TryGetValue(pName, out source))
        {
            GameObject sound = new GameObject(pName);
            sound.transform.SetParent(transform);
            source = sound.AddComponent<AudioSource>();
            source.loop = isMusic;
            _sources.Add(pName, source);
        }
        if (isMusic && source.isPlaying)
            return;
        source.Play();
    }

    public void StopSound(string pName)
    {
        AudioSource source;
        if (_sources.TryGetValue(pName, out source))
            source.Stop();
    }

    public void PauseSound(string pName)
    {
        AudioSource source;
        if (_sources.TryGetValue(pName, out source))
            source.Pause();
    }

    public void StopAllSfx()
    {
        foreach (KeyValuePair<string, AudioSource> sound in _sources)
        {
            if (System.Array.IndexOf(MUSIC, sound.Key) < 0)
                sound.Value.Stop();
        }
    }
}
