using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    PathEditor path;
    
    public  EnemyGroupArrayElement[] enemiesToSpawn;

    bool pause;
    int currentIndex;

    void Awake()
    {
        path = GetComponentInChildren<PathEditor>();

        // Registers the number of groups this spawner will hand out, before any Start runs.
        Singleton<WaveManager>.Instance.Observe(StartSpawnGroup,enemiesToSpawn.Length);
    }
    void Start()
    {
        // Pause and resume act on the group at currentIndex, the one being spawned now.
        Singleton<GameManager>.Instance.ObservePause(Pause, Resume);
    }

    void Pause()
    {
        pause = true;
        enemiesToSpawn[currentIndex].group.pause = true;
    }

    void Resume()
    {
        pause = false;
        enemiesToSpawn[currentIndex].group.pause = false;
    }

    private void OnDisable() 
    {
        // The same method groups as in Start, so the handlers are removed.
        Singleton<GameManager>.Instance.UnobservePause(Pause, Resume);
    }

    private void OnDestroy() 
    {
        // The path is unparented so it survives this spawner's destruction, since enemies may
        // still follow it.
        path.transform.parent = null;
        Singleton<WaveManager>.Instance.Unobserve(StartSpawnGroup);
    }

    #region Spawn
        void StartSpawnGroup(int index,System.Action onCompletion)
        {
            // currentIndex is set first: the coroutine runs its first step at once and reads it.
            currentIndex = index;
            StartCoroutine(CoSpawnGroup(onCompletion));
        }

        IEnumerator CoSpawnGroup(System.Action onCompletion)
        {
            // Once the groups are used up the spawner removes itself; its OnDestroy unregisters it,
            // so the wave manager no longer waits for it.
            if(currentIndex >= enemiesToSpawn.Length) 
            {
                Destroy(this.gameObject);
                yield break;
            }

            float cooldown = 0;

            while(cooldown < enemiesToSpawn[currentIndex].delay)
            {
                cooldown += Time.deltaTime;
                // Only frames spent outside pause add to the delay.
                yield return new WaitWhile(()=>pause);
                yield return null;
            }
            
            yield return StartCoroutine(enemiesToSpawn[currentIndex].group.InstantiateGroup(path));

            onCompletion();
        }

    #endregion
}
