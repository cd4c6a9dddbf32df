/*
 * Travels a PathEditor's points backward from the last to the first, leaving a five-second
 * particle every rootTimeSeparation seconds and killing each enemy it touches on the way. Once it
 * has passed point 0 the index becomes -1, which stops the movement, the particle loop and the
 * kills, and the object is destroyed a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReversePathFollowing : MonoBehaviour
{
  public PathEditor path;
  public float rootTimeSeparation;
  public GameObject particle;
  
  public float minDistance;
  public float speed;
  private float defSpeed;
  public float DefSpeed {get{return defSpeed;}}
  private int actualPointId;
  public int ReachingPointID { get { return actualPointId; } }
  public Transform ReachingPoint { get { return path.pathPoints[actualPointId]; } }
  void Awake()
  {
    defSpeed = speed;
  }

  void Start()
  {
    // Starts placed on the last point, so path must already be set, by setPath or the inspector,
    // before Start.
    actualPointId = path.pathPoints.Count - 1;
    transform.position = path.pathPoints[actualPointId].position;
    
    StartCoroutine(COspawnRoots());
  }

  void Update()
  {
    if (actualPointId >= 0)
    {
      transform.position = Vector3.MoveTowards(transform.position, path.pathPoints[actualPointId].position, Time.deltaTime * speed);
      if (DistanceFromReachingPoint() <= minDistance)
      {
        // The test reads the value before the decrement: no turn starts once point 0 is reached.
        if (actualPointId-- > 0)
          StartCoroutine(CoRotate());
      }
    }
    else
      Destroy(gameObject, 1);
  }

  IEnumerator COspawnRoots()
  {
    while(actualPointId >= 0)
    {
      // The wait comes first, so the first particle appears rootTimeSeparation seconds after
      // Start.
      yield return new WaitForSeconds(rootTimeSeparation);
      Destroy(Instantiate(particle, transform.position, transform.rotation), 5f);
    }
  }
  public void setPath(PathEditor path)
  {
    this.path = path;
  }


  public float DistanceFromReachingPoint()
  {
    return Vector3.Distance(ReachingPoint.position, transform.position);
  }

  IEnumerator CoRotate()
  {
    Quaternion toRotation = Quaternion.LookRotation(ReachingPoint.position- transform.position);
    // The turn also ends once point 0 is reached, as there is no point left to face.
    while(actualPointId >= 0 && Vector3.Distance(transform.rotation.eulerAngles, toRotation.eulerAngles) > 0.1f)
    {
      transform.rotation = Quaternion.Slerp(transform.rotation, toRotation, 0.1f);
      toRotation = Quaternion.LookRotation(ReachingPoint.position - transform.position);
      yield return null;
    }
    transform.rotation = toRotation;
  }

  private void OnTriggerEnter(Collider other)
  {
    // Contact kills only happen while the index is 0 or more, that is, before the final arrival.
    if(actualPointId >= 0)
    {
      EnemyBehaviour enemy = other.GetComponent<EnemyBehaviour>();
      if (enemy != null)
        enemy.HandleDeath();
    }
  }
}
