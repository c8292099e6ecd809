/*
 * Plays clips loaded by name from Resources/Sounds through one instance that outlives scene loads.
 * The first AudioManager to awake becomes instance, and any later copy destroys its own object.
 * PlaySound always clears looping, so only PlaySoundClip repeats a clip, until StopSoundClip.
 */
using UnityEngine;

/// <summary>
/// Kept across scenes: one source for single sounds, one for the clip that can loop.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource soundSource;
    public AudioSource clipSource;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    public void PlaySound(string name)
    {
        soundSource.clip = Resources.Load<AudioClip>("Sounds/" + name);
        soundSource.loop = false;
        soundSource.Play();
    }

    public void PlaySoundClip(string name, bool loop)
    {
        clipSource.clip = Resources.Load<AudioClip>("Sounds/" + name);
        clipSource.loop = loop;
        clipSource.Play();
    }

    public void StopSoundClip()
    {
        clipSource.Stop();
    }
}
