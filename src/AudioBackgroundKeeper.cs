/*
 * A singleton whose object survives scene loads, giving any caller one AudioSource to play
 * one-shot clips on.
 */
using UnityEngine;

public class AudioBackgroundKeeper : Singleton<AudioBackgroundKeeper>
{
    AudioSource audioSource;
     
     public override void Awake() 
     {
         base.Awake();
         audioSource = GetComponent<AudioSource>();
         DontDestroyOnLoad(this.gameObject);
     }

    public void PlayOneShot(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }
}
