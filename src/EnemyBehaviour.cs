/*
 * An enemy that takes damage, reacts to hits and death, and stops to attack trees. On trigger
 * contact with a TreeBehaviour it disables its EnemyPathFollowning while its Hit runs
 * DamageOverTime on the tree. In Start it registers Pause and Resume with GameManager and counts
 * itself as an enemy; OnDisable undoes both. It pauses itself when the match is lost. Each hit
 * flashes a damage texture on its first child's material, and death plays a detached sound, spawns
 * a particle and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(EnemyPathFollowning))]
public class EnemyBehaviour : DamageableMonoBehaviour,IMatchLoosed
{
    public Hit hit;
    [SerializeField]
    float flashDuration = .1f;

    EnemyPathFollowning followBehaviour;
    Rigidbody body;

    GameManager manager;

    [SerializeField]
    GameObject deathParticle,gotHitParticle;

    [SerializeField]
    Texture damageTexture;
    Texture oldTexture;
    bool dead;


    public override void HandleDamage()
    {
        StartCoroutine(CoEnemyGotHit());
        print(Hp);
    }

    public override void HandleDeath()
    {
        // Runs once: a second hit in the same frame finds the enemy already dying.
        if (dead)
            return;
        dead = true;
        // SoundKeeper detaches itself from this object before playing, so the death sound outlives
        // the Destroy below.
        GetComponentInChildren<SoundKeeper>().PlayAndDestroy();
        Instantiate(deathParticle,transform.position,transform.rotation);
        Destroy(this.gameObject);
    }

    
    #region Abilita

        void HandleCollisionWithTree(Collider other)
        {
            TreeBehaviour tree = other.gameObject.GetComponent<TreeBehaviour>();
            if(tree != null)
            {
                // The path follower is switched off so the enemy stays at the tree. The callback
                // handed to DamageOverTime turns it back on when that coroutine invokes it.
                StartCoroutine(hit.DamageOverTime(tree,() => followBehaviour.enabled = true));
                followBehaviour.enabled = false;
            }
        }

    #endregion


    #region Pausa

        public void MatchLoosed()
        {
            Pause();
        }

        void Pause()
        {
            hit.pause = true;
            // Resume restores DefSpeed, not a saved speed.
            followBehaviour.speed = 0;
        }

        void Resume()
        {
            hit.pause = false;
            followBehaviour.speed = followBehaviour.DefSpeed;
        }

    #endregion


    #region Unity
        protected override void Awake() 
        {
            base.Awake();
            followBehaviour = GetComponent<EnemyPathFollowning>();
            body = GetComponent<Rigidbody>();
        }

        private void Start() 
        {
            manager = Singleton<GameManager>.Instance;

            // The matching calls in OnDisable remove these handlers and decrement the enemy count,
            // so a disabled enemy is no longer counted or paused.
            manager.ObservePause(Pause,Resume);
            manager.AddEnemy();
        }

        private void OnDisable() 
        {
            manager.UnobservePause(Pause,Resume);
            manager.RemoveEnemy();
        }

        void OnTriggerEnter(Collider other) 
        {
            HandleCollisionWithTree(other);
        }

        void OnTriggerStay(Collider other) {
            if(other.tag == "ClimbableWall")
            {
                // Adding minus gravity as an acceleration cancels gravity for each physics step
                // the enemy stays inside a ClimbableWall trigger.
                body.AddForce(-Physics.gravity,ForceMode.Acceleration);
            }
        }

    #endregion
    IEnumerator CoEnemyGotHit()
        {
            // Renderer.material returns this renderer's own material instance, so the texture swap
            // affects only this enemy.
            var childMeshMat = this.transform.GetChild(0).GetComponent<Renderer>().material;

            Instantiate(gotHitParticle,this.transform.position,this.transform.rotation);

            // The current texture is saved unless a flash shows, so a hit landing during a flash
            // keeps the enemy's own texture.
            if (childMeshMat.mainTexture != damageTexture)
                oldTexture = childMeshMat.mainTexture;

            childMeshMat.mainTexture = damageTexture;

            yield return new WaitForSeconds(flashDuration);

            childMeshMat.mainTexture = oldTexture;
        }
    

    
}
