/*
 * Plays background music on two AudioSources and voice-over clips on a third, driven only by the
 * static events of BackgroundMusicController. OnEnable subscribes four handlers and OnDisable
 * removes the same four, so the component reacts only while enabled. Toggling the music starts a
 * crossfade coroutine that changes the volumes in ten steps.
 */
using UnityEngine;
using System.Collections;

public class AudioPlayer : MonoBehaviour
{
    [SerializeField]
    private AudioSource backgroundAudio;

    [SerializeField]
    private AudioSource backgroundAudio2;

    [SerializeField]
    private AudioSource voiceOverAudio;

    [SerializeField]
    private AudioClip[] bgMusics = new AudioClip[0];

    private void OnEnable()
    {
        BackgroundMusicController.OnPlayBackgroundMusic += ToggleBackgroundMusic;
        BackgroundMusicController.OnRestartBackgroundMusic += RestartBackgroundMusic;
        BackgroundMusicController.OnPlayAudio += PlayAudio;
        BackgroundMusicController.OnStopBackgroundMusic += StopAllBackgroundMusic;
    }
    void StopAllBackgroundMusic()
    {
        backgroundAudio.Stop();
        backgroundAudio2.Stop();
    }

    void RestartBackgroundMusic()
    {
        backgroundAudio.Play();
        backgroundAudio2.Stop();
    }

    void ToggleBackgroundMusic(bool isAction)
    {
        StartCoroutine(CrossfadeAudio(isAction));
    }

    /// <summary>
    /// Ten steps with 0.05 s waits, about half a second. With isAction, step i sets backgroundAudio
    /// to 1 - 0.1i and backgroundAudio2 to 0.1i, ending at 0.1 and 0.9. Otherwise only
    /// backgroundAudio changes, rising from 0 to 0.9.
    /// </summary>
    IEnumerator CrossfadeAudio(bool isAction)
    {
        if (isAction)
        {
            // The second source starts before the fade at whatever volume it last had, until the
            // first step sets it to 0.
            backgroundAudio2.Play();
        }

        for (int i = 0; i < 10; i++)
        {
            if (isAction)
            {
                backgroundAudio.volume = 1f - 0.1f * i;
                backgroundAudio2.volume = 0.1f * i;
            }
            else
            {
                backgroundAudio.volume = 0.1f * i;
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    void PlayAudio(int i)
    {
        voiceOverAudio.clip = bgMusics[i];
        voiceOverAudio.Play();
    }

    private void OnDisable()
    {
        BackgroundMusicController.OnPlayBackgroundMusic -= ToggleBackgroundMusic;
        BackgroundMusicController.OnRestartBackgroundMusic -= RestartBackgroundMusic;
        BackgroundMusicController.OnPlayAudio -= PlayAudio;
        BackgroundMusicController.OnStopBackgroundMusic -= StopAllBackgroundMusic;
    }

}
