using UnityEngine;

/// <summary>
/// An audio source the sound manager plays on request, such as the voice-over's.
/// </summary>
public class AdvanceAudioSource : MonoBehaviour
{
    [SerializeField] private AudioSource baseAudioSource;

    public AudioSource BaseAudioSource
    {
        get { return baseAudioSource; }
    }

    public void Stop()
    {
        baseAudioSource.Stop();
    }
}
