/*
 * Base for objects with hit points. Awake fills health to hpMax, and Damage subtracts, reports the
 * amount, then has LifeCheck call the subclass's HandleDeath or HandleDamage.
 */
using System;
using UnityEngine;

public abstract class DamageableMonoBehaviour : MonoBehaviour, IDamageable
{
    public int hpMax;
    protected int healthPoints;
    public int Hp => healthPoints;

    protected virtual void Awake()
    {
        healthPoints = hpMax;
    }

    public abstract void HandleDamage();
    public abstract void HandleDeath();

    public void Damage(int damage, Action<int> showDamageValue = null)
    {
        // Health has no lower bound. With hpMax 10, a hit of 12 leaves -2 and HandleDeath runs,
        // and every later hit calls it again.
        healthPoints -= damage;
        if (showDamageValue != null)
            showDamageValue(damage);
        LifeCheck();
    }

    public void LifeCheck()
    {
        if (healthPoints <= 0)
        {
            HandleDeath();
        }
        else
        {
            HandleDamage();
        }
    }
}
