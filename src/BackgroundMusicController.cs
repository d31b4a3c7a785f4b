/*
 * Static relay that lets callers trigger audio without a reference to an AudioPlayer: each method
 * raises one event, which stays null until a listener subscribes, hence the null checks.
 * OptionsManager.audioOn gates the calls that start music or clips.
 */
using UnityEngine;

public class BackgroundMusicController
{
    public delegate void ToggleAudioDelegate(bool isAction = false);

    public delegate void PlayAudioDelegate(int index = 0);

    public delegate void ActionDelegate();
    public static event ActionDelegate OnStopBackgroundMusic;
    public static event ActionDelegate OnRestartBackgroundMusic;
    public static event ToggleAudioDelegate OnPlayBackgroundMusic;
    public static event PlayAudioDelegate OnPlayAudio;
    public static void StopBackgroudMusic()
    {
        if (OnStopBackgroundMusic != null)
        {
            OnStopBackgroundMusic();
        }
    }

    public static void RestartBackgroundMusic()
    {
        if (OnRestartBackgroundMusic != null)
        {
            OnRestartBackgroundMusic();
        }
    }

    public static void PlayBackgroundMusic(bool isAction = false)
    {
        // With audio off the event is still raised, but with isAction forced to false.
        if (!OptionsManager.audioOn)
        {
            isAction = false;
        }
        if (OnPlayBackgroundMusic != null)
        {
            OnPlayBackgroundMusic(isAction);
        }
    }
    public static void PlayAudio(int index = 0)
    {
        if (!OptionsManager.audioOn)
        {
            // With audio off no event is raised, so no clip plays.
            return;
        }
        if (OnPlayAudio != null)
        {
            OnPlayAudio(index);
        }
    }
    public static void PlayRandom(int[] ids)
    {
        if (!OptionsManager.audioOn)
        {
            return;
        }
        // Random.Range with ints excludes the upper bound, so three ids give an index of 0, 1 or
        // 2.
        PlayAudio(ids[Random.Range(0, ids.Length)]);
    }
}
