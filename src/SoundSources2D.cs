/*
 * Plays non-positional sounds through three shared AudioSources and a separate bugle source, all
 * reached through the static Instance.
 */
using UnityEngine;

public class SoundSources2D : MonoBehaviour
{
    public static SoundSources2D Instance;

    public AudioSource Source1;
    public AudioSource Source2;
    public AudioSource Source3;
    public AudioSource BugleCallSource;

    /// <summary>
    /// Takes the first idle source in the order Source1, Source2, Source3; if all three are busy
    /// the clip is dropped. Volume and pitch are set on the source itself and stay until the next
    /// call changes them.
    /// </summary>
    public void PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f)
    {
        if (!Source1.isPlaying)
        {
            Source1.volume = volume;
            Source1.pitch = pitch;
            Source1.PlayOneShot(clip);
        }
        else if (!Source2.isPlaying)
        {
            Source2.volume = volume;
            Source2.pitch = pitch;
            Source2.PlayOneShot(clip);
        }
        else if (!Source3.isPlaying)
        {
            Source3.volume = volume;
            Source3.pitch = pitch;
            Source3.PlayOneShot(clip);
        }
    }

    public void PlayBugleSound(AudioClip clip, float volume, float pitch = 1f)
    {
        // Stopping first cuts off any bugle call still sounding, so calls never overlap.
        BugleCallSource.Stop();
        BugleCallSource.volume = volume;
        BugleCallSource.pitch = pitch;
        BugleCallSource.PlayOneShot(clip);
    }

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
