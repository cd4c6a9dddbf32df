/*
 * Runs waves in order across all registered spawners: each Observe adds one spawner and raises
 * lastWave to its wave count, so spawners with 3 and 5 waves give 5 waves, each waiting for 2
 * completion callbacks. After the last wave it calls GameManager.RemoveEnemy and WaitForEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveManager : Singleton<WaveManager>
{
  private int spawnerCounter;
  private int lastWave;
  public delegate void SpawnGroup(int index, System.Action onCompletion);

  private event SpawnGroup StartWave;
  private event Action<int, int> OnWaveChanged;
  void Start()
  {
    StartCoroutine(CoWavesHandling());
  }

  public void ShowFirstWave()
  {
    OnWaveChanged(1, lastWave);
  }
  IEnumerator CoWavesHandling()
  {
    int done = 0;
    for (int i = 0; StartWave != null; i++)
    {
      if (i < lastWave)
      {
        OnWaveChanged(i + 1, lastWave);
        // Every spawner gets this wave's index and a callback; the coroutine resumes once
        // spawnerCounter callbacks have arrived, then resets done.
        StartWave(i, () => done++);
        yield return new WaitUntil(() => done >= spawnerCounter);
        done = 0;
      }
      else
      {
        Singleton<GameManager>.Instance.RemoveEnemy();

        Singleton<GameManager>.Instance.WaitForEnd();

        yield break;
      }
      
    }
  }
  public void ObserveUI(Action<int, int> UIFuncToRegister){
    OnWaveChanged += UIFuncToRegister;
  }

  public void UnobserveUI(Action<int, int> UIFuncToRegister)
  {
    OnWaveChanged -= UIFuncToRegister;
  }
  public void Observe(SpawnGroup funcToRegister, int spawnerWaves)
  {
    StartWave += funcToRegister;
    spawnerCounter++;
    if (spawnerWaves > lastWave)
      lastWave = spawnerWaves;
  }

  public void Unobserve(SpawnGroup funcToUnregister)
  {
    StartWave -= funcToUnregister;
    spawnerCounter--;
  }
}
