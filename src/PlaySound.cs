/*
 * Plays a clip through SoundControl's shared audio source after an optional delay, on start or
 * whenever Play is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlaySound : MonoBehaviour
{

    [Tooltip("The sound to play")]
    public AudioClip sound;
    public float delay = 0;

    [Tooltip("Should we play the sound when the game starts")]
    public bool playOnStart = true;

    void Start()
    {
        if (playOnStart)
        {
            Play();
        }
    }

    public void Play()
    {
        // Inactive objects can't run coroutines, so playback is skipped instead of started.
        if (sound && gameObject.activeInHierarchy)
        {
            StartCoroutine("PlayWithDelay", delay);
        }
    }

    IEnumerator PlayWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (gameObject.activeInHierarchy)
        {
            SoundControl.i.SoundObject.PlayOneShot(sound);
        }
    }

    void OnDisable()
    {
        // Disabling cancels a pending delayed play.
        StopCoroutine("PlayWithDelay");
    }
}
