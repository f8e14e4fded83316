/*
 * Adds two AudioSources to this object at Awake: one loops the background track, the other plays
 * effects loaded by name from Resources. GameSave keeps both on/off settings.
 */
using CalviNor;
using UnityEngine;

/// <summary>
/// Plays the background music and the sound effects by name, each muted while its setting is off.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    private const string MusicPath = "Audio/Music/BGM";
    private const string SoundPath = "Audio/SFX/";

    private AudioSource musicSource;
    private AudioSource soundSource;

    private void Awake()
    {
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.clip = Resources.Load<AudioClip>(MusicPath);
        musicSource.loop = true;
        // The music always plays, only muted while off, so ToggleMusic can bring it back without a
        // new Play.
        musicSource.mute = !GameSave.MusicOn;
        musicSource.Play();

        soundSource = gameObject.AddComponent<AudioSource>();
    }

    public void Play(string soundName)
    {
        if (GameSave.SfxOn)
        {
            // All effects share one source, so a new effect cuts off the one still playing.
            soundSource.clip = Resources.Load<AudioClip>(SoundPath + soundName);
            soundSource.Play();
        }
    }

    public void Play(AdvanceAudioSource source)
    {
        source.BaseAudioSource.Play();
    }

    public void ToggleMusic(bool isOn)
    {
        GameSave.MusicOn = isOn;
        musicSource.mute = !isOn;
    }

    public void ToggleSFX(bool isOn)
    {
        GameSave.SfxOn = isOn;
        if (!isOn)
        {
            soundSource.Stop();
        }
    }
}
