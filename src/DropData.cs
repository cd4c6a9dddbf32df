/*
 * Serializable settings for a resource drop: timing, amount, collect style, two sounds and a
 * particle.
 */
using UnityEngine;

[System.Serializable]
public class DropData
{
    public enum CollectType { Tap }

    public float secondsForDrop;
    public int quantity;
    public CollectType collectType;
    public AudioClip resourcesReadySFX;
    public AudioClip resourcePickedUpSFX;
    public GameObject spawnedParticle;
}
