/*
 * Hides this object while paused and shows it on resume; a won or lost match also hides it.
 */
using UnityEngine;

public class OnPauseDisable : MonoBehaviour, IMatchLoosed, IMatchWon
{
  private void Start()
  {
    Singleton<GameManager>.Instance.ObservePause(Hide, Show);
  }

  private void OnDestroy()
  {
    Singleton<GameManager>.Instance.UnobservePause(Hide, Show);
  }

  void Hide() { gameObject.SetActive(false); }
  void Show() { gameObject.SetActive(true); }

  public void MatchLoosed()
  {
    gameObject.SetActive(false);
  }

  public void MatchWon()
  {
    gameObject.SetActive(false);
  }
}
