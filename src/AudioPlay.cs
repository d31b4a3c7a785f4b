/*
 * Forwards a track index to BackgroundMusicController.PlayAudio.
 */
using UnityEngine;

public class AudioPlay : MonoBehaviour
{


    public AudioPlay()
    {
    }

    public void Play(int index)
    { 
        BackgroundMusicController.PlayAudio(index);

    }
}
