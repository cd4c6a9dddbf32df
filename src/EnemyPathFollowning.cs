/*
 * Moves a rigidbody through a PathEditor's points in order on each physics tick and turns it
 * toward each new target except the last. SetPath must run before the first FixedUpdate, as
 * nothing else here sets the path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyPathFollowning : MonoBehaviour
{
  private PathEditor path;
  public PathEditor Path { get { return path; } }

  public float minDistance;
  public float speed;
  private float defSpeed;
  public float DefSpeed {get{return defSpeed;}}
  private int actualPointId;
  public int ReachingPointID { get { return actualPointId; } }
  public Transform ReachingPoint { get { return path.pathPoints[actualPointId]; } }
  private Rigidbody body;
  void Awake()
  {
    body = GetComponent<Rigidbody>();
    defSpeed = speed;
  }

  void Start()
  {
    actualPointId = 0;
  }
  void FixedUpdate()
  {
    if (actualPointId < path.pathPoints.Count)
    {
      body.position = Vector3.MoveTowards(body.position, path.pathPoints[actualPointId].position, Time.deltaTime * speed);
      // The arrival radius is minDistance.
      if (DistanceFromReachingPoint() <= minDistance)
      {
        // Past the last point the index stays clamped on it, so the body keeps being pulled onto
        // that point and no turn starts.
        actualPointId = Mathf.Clamp(++actualPointId, 0, path.pathPoints.Count-1);
        if (actualPointId < path.pathPoints.Count - 1)
          StartCoroutine(CoRotate());
      }
    }
  }

  public void SetPath(PathEditor path)
  {
    this.path = path;
  }

  public int ComparePointDistanceTo(EnemyPathFollowning other)
  {
     // Checked first because Mathf.Sign returns 1 for zero; otherwise gives -1 when this enemy is
     // closer to its target point than other, and 1 when farther.
     if (DistanceFromReachingPoint() == other.DistanceFromReachingPoint())
     return 0;
    return (int)Mathf.Sign(DistanceFromReachingPoint() - other.DistanceFromReachingPoint());
  }

  public float DistanceFromReachingPoint()
  {
    return Vector3.Distance(ReachingPoint.position, transform.position);
  }

  IEnumerator CoRotate()
  {
    Quaternion toRotation = Quaternion.LookRotation(ReachingPoint.position- transform.position);
    // Each frame rotates 10% of the way toward the target, re-aiming every frame, until the Euler
    // angles differ by 0.1 or less.
    while(Vector3.Distance(transform.rotation.eulerAngles, toRotation.eulerAngles) > 0.1f)
    {
      transform.rotation = Quaternion.Slerp(transform.rotation, toRotation, 0.1f);
      toRotation = Quaternion.LookRotation(ReachingPoint.position - transform.position);
      yield return null;
    }
    transform.rotation = toRotation;
  }
}
