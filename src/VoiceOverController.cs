/*
 * Plays voice-over clips loaded by name from Resources through one AdvanceAudioSource and
 * SoundManager, using the SecondJourney folder when that save flag is set. Awake publishes the
 * most recently awakened instance in Instance.
 */
using CalviNor;
using UnityEngine;

public class VoiceOverController : MonoBehaviour {
    [SerializeField]
    private AdvanceAudioSource voAudioSource;

    public static VoiceOverController Instance;

    void Awake()
    {
        Instance = this;
    }

    AudioClip clip;
    public AudioClip PlayVoiceOverByName(string name)
    {
        // When voice-over is off or the clip is not found, null is returned and nothing plays.
        if(!GameSave.VoiceOverOn)
        {
            return null;
        }
        if(GameSave.IsSecondJourney)
        {
            clip = Resources.Load<AudioClip>("Audio/VoiceOver/SecondJourney/" + name);
        }
        else
        {
            clip = Resources.Load<AudioClip>("Audio/VoiceOver/" + name);
        }

        if(clip == null)
        {
            Debug.LogError(name + " :not found");
            return null;
        }

        // The current clip is stopped before the swap so that the new line replaces it.
        voAudioSource.BaseAudioSource.Stop();
        voAudioSource.BaseAudioSource.clip = clip;          
        Singleton<SoundManager>.Instance.Play(voAudioSource);
        Debug.Log(name);
        return clip;
    }

    public void StopVoiceOver()
    {
        voAudioSource.Stop();
    }

    public virtual void ToggleVO(bool isOn)
    {            
        GameSave.VoiceOverOn = isOn;        
        // Saves the setting and sets the volume to 0 or 1 without stopping a clip that is playing.
        voAudioSource.BaseAudioSource.volume = (isOn ? 1.0f : 0);
    }
}
