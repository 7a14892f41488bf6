using UnityEngine;

/// <summary>
/// Plays the game's sounds, one clip per enum value. Made once and kept across scenes.
/// </summary>
public class Sound : MonoBehaviour
{
    public enum Button
    {
        Default
    }

    public enum Others
    {
        Win,
        Match,
        Music_5
    }

    public static Sound instance;

    public AudioSource audioSource;
    public AudioClip[] buttonClips;
    public AudioClip[] otherClips;

    void Awake()
    {
        // Only the first one stays, as a scene may make another.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    public void PlayButton(Button type)
    {
        Play(buttonClips, (int)type, 1f);
    }

    public void Play(Others type, float volume = 1f)
    {
        Play(otherClips, (int)type, volume);
    }

    private void Play(AudioClip[] clips, int index, float volume)
    {
        if (audioSource != null && clips != null && index < clips.Length && clips[index] != null)
        {
            audioSource.PlayOneShot(clips[index], volume);
        }
    }
}
