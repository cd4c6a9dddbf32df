/*
 * Plays its AudioSource on request and destroys itself when playback ends. It detaches from its
 * parent first, so the sound continues after that parent is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundKeeper : MonoBehaviour
{
    AudioSource audioSource;
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayAndDestroy()
    {
        StartCoroutine(CoPlayAndDestroy());
    }

    IEnumerator CoPlayAndDestroy()
    {
        transform.parent = null;
        audioSource.Play();
        yield return new WaitWhile(()=>audioSource.isPlaying);
        Destroy(gameObject);
    }
}
