/*
 * Holds a static handle to the instance that last woke and plays clips chosen by enum value.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private static AudioController inst;

    public enum SoundNames 
    { 
        HIT_CARD, KEY_PRESS, SHUFFLE, TURN_OVER, FAIL
    }

    public AudioSource audioSource;
    public AudioClip[] audioSounds;

    public static AudioController Instance()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;
    }

    public void PlaySound(SoundNames soundID)
    {
        // Enum order indexes audioSounds, so FAIL (4) needs at least five clips.
        audioSource.clip = audioSounds[(int)soundID];
        audioSource.PlayOneShot(audioSounds[(int)soundID]);
    }
}
