using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    private AudioSource audioSource;

    private void Awake()
    {
        Instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayOneShot(AudioClip clip)
    {
        PlayOneShot(clip, 1f);
    }

    public void PlayOneShot(AudioClip clip, float volume)
    {
        audioSource.PlayOneShot(clip, volume * PlayerData.Instance.saveFile.sfxVolume);
    }

    // TransitionTo blends from whatever state the mixer is in, so from is not needed.
    public void TransitionSnapshots(AudioMixerSnapshot from, AudioMixerSnapshot to, float seconds)
    {
        to.TransitionTo(seconds);
    }
}
