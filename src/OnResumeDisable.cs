/*
 * Hides this object on resume; pausing does nothing, via the empty Null handler.
 */
using UnityEngine;

public class OnResumeDisable : MonoBehaviour
{
  private void Start()
  {
    Singleton<GameManager>.Instance.ObservePause(Null , Hide);
  }

  private void OnDestroy()
  {
    Singleton<GameManager>.Instance.UnobservePause(Null , Hide);
  }

  void Null() { }
  void Hide() { gameObject.SetActive(false); }
}
