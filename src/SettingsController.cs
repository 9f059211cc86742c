/*
 * Plays the win and bubble-pop clips through one AudioSource on a shared instance set in Awake.
 * audioSource must be assigned before any clip plays.
 */
using UnityEngine;

public class SettingsController : MonoBehaviour
{
    public static SettingsController instance;

    [Header("Sonidos")]
    public AudioClip winSound;
    public AudioClip bubblePop;
    public AudioSource audioSource;

    void Awake()
    {
        instance = this;
    }

    public void PlayWinSound()
    {
        PlaySFX(winSound);
    }

    public void PlayBubblePop()
    {
        PlaySFX(bubblePop);
    }

    public void PlaySFX(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }
}
