using UnityEngine;

public class OnResumeDisable : MonoBehaviour
{
  private void Start()
  {
    // Only resume acts, hiding this object. The pause callback does nothing.
    Singleton<GameManager>.Instance.ObservePause(Null , () => { gameObject.SetActive(false); });
  }

  private void OnDestroy()
  {
    Singleton<GameManager>.Instance.UnobservePause(Null , () => { gameObject.SetActive(false); });
  }

  void Null() { }
}
