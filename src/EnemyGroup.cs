using System.Collections;
using UnityEngine;

[System.Serializable]
public class EnemyGroup
{
    public GameObject[] enemies;
    public float secondsBetweenSpawns;
    public bool pause;

    /// <summary>
    /// Spawns each enemy at the path's first point and sets it on the path, waiting
    /// secondsBetweenSpawns of unpaused time after each.
    /// </summary>
    public IEnumerator InstantiateGroup(PathEditor path)
    {
        foreach (GameObject enemy in enemies)
        {
            Object.Instantiate(enemy, path.pathPoints[0].position, enemy.transform.rotation).GetComponent<EnemyPathFollowning>().SetPath(path);
            float cooldown = 0;
            while (cooldown < secondsBetweenSpawns)
            {
                cooldown += Time.deltaTime;
                yield return new WaitWhile(() => pause);
                yield return null;
            }
        }
    }
}
