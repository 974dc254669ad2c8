/*
 * Gives global audio access through the static ins, set in Awake: one AudioSource plays indexed
 * one-shot effects and swaps its looping music clip.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager ins;

    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip[] clip;

    AudioClip defaultBGM;
    private void Awake()
    {
        ins = this;

        // Remembers the clip assigned in the scene so PlayDefaultMusic can restore it after the
        // boss music.
        defaultBGM = audioSource.clip;
    }
    public void PlayAudio(int clipIndex)
    {
        audioSource.PlayOneShot(clip[clipIndex]);
    }
    public void ChangeMusic(AudioClip bgm)
    {
        audioSource.Stop();
        audioSource.clip = bgm;
        audioSource.Play();
    }
    public void PlayDefaultMusic()
    {
        audioSource.Stop();
        audioSource.clip = defaultBGM;
        audioSource.Play();
    }
}
