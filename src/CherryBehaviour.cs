/*
 * Losing this tree loses the match, then it dies like any other tree.
 */
using UnityEngine;

public class CherryBehaviour : TreeBehaviour
{
  public override void HandleDeath()
  {
    Singleton<GameManager>.Instance.LosedMatch();
    base.HandleDeath();
  }
}
