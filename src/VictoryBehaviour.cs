/*
 * When the match is won, activates every direct child of this object.
 */
using UnityEngine;

public class VictoryBehaviour : MonoBehaviour, IMatchWon
{
  public void MatchWon()
  {
    for (int i = 0; i < transform.childCount; i++)
      transform.GetChild(i).gameObject.SetActive(true);
  }
}
