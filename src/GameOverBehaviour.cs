/*
 * When the match is lost, activates every direct child of this object.
 */
using UnityEngine;

public class GameOverBehaviour : MonoBehaviour, IMatchLoosed
{
  public void MatchLoosed()
  {
    for (int i = 0; i < transform.childCount; i++)
      transform.GetChild(i).gameObject.SetActive(true);
  }
}
