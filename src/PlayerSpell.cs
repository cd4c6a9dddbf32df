using UnityEngine;

/// <summary>
/// A spell the player casts; its name is the asset's.
/// </summary>
public class PlayerSpell : ScriptableObject
{
    public float range;
    public int cost;
    public float cooldown;
    public int damage;
    public GameObject particleEffect;
    public AudioClip spellSFX;
    public bool isFinalSpell;
}
