/*
 * When its trigger meets another path follower, enables or disables the parent's
 * EnemyPathFollowning depending on which of the two is further along.
 */
using UnityEngine;

public class SimilarsCollisionHandler : MonoBehaviour
{
    EnemyPathFollowning followBehaviour;
    void Awake()
    {
        followBehaviour = GetComponentInParent<EnemyPathFollowning>();
    }

    private void OnTriggerEnter(Collider other) 
    {
        
        EnemyPathFollowning follow = other.gameObject.GetComponent<EnemyPathFollowning>();
        if(follow != null)
        {
            if(follow.Path == followBehaviour.Path)
            {
                // On a shared path, this one keeps moving only if the other's ReachingPointID is
                // lower, for example 2 against its own 3. Equal ids stop it.
                followBehaviour.enabled = follow.ReachingPointID < followBehaviour.ReachingPointID; 
            }
            else
            {
                followBehaviour.enabled = follow.ComparePointDistanceTo(followBehaviour) < 0;
            }
        }
    }
    
}
