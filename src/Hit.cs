using System.Collections;
using UnityEngine;

[System.Serializable]
public class Hit
{
    public int damage;
    public float secondsBetweenHits;
    public bool pause;

    /// <summary>
    /// Hits the tree every secondsBetweenHits of unpaused time while it has health, then calls onEnd.
    /// </summary>
    public IEnumerator DamageOverTime(TreeBehaviour tree, System.Action onEnd)
    {
        while (tree != null && tree.Hp > 0)
        {
            float cooldown = 0;
            while (cooldown < secondsBetweenHits)
            {
                cooldown += Time.deltaTime;
                yield return new WaitWhile(() => pause);
                yield return null;
            }
            tree.Damage(damage);
        }
        onEnd();
    }
}
