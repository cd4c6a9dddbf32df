/*
 * Drives the player's cursor and abilities. Each frame the object follows the mouse over
 * raycastable ground and is scaled to the current ability's range. Over an empty tree spawn point
 * it shows a hologram and plants a tree once the placement input has been held for
 * timeToPlantTree. Each ability has its own CastSpell coroutine that runs the cooldown, reports it
 * to GameManager for the UI fill, then polls Spell every frame until a cast of that ability
 * succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(InputController))]
public class PlayerController : MonoBehaviour
{
    #region Abilities

        [Header("ABILITIES")]
        public int actualAbilityIndex;
        public PlayerSpell[] abilities;
        /// <summary>
        /// actualAbilityIndex must stay a valid index into abilities; Spell advances it only when a
        /// next entry exists.
        /// </summary>
        public  PlayerSpell ActualAbility => abilities[actualAbilityIndex];
        [SerializeField] GameObject tree;
        [SerializeField] GameObject treeSpawnPrefab;
        public AudioClip treeSpawning,treeSpawned;
        [Header("TREE PLANTING")]
        [SerializeField] float timeToPlantTree = 1f;
        public int treeCost = 5;
        /// <summary>
        /// partPlaying, part and timer carry a planting in progress across frames. The finish
        /// branch and both cancel branches reset all three.
        /// </summary>
        bool partPlaying;
        GameObject part;
        float timer;

    #endregion
    
    [SerializeField]
    GameObject spawners;
    PathEditor[] paths;
    GameManager manager;

    bool pause;


    AudioSource audioSource;


    GameObject hologram;

    void Awake() 
    {
        audioSource = GetComponent<AudioSource>();
    }
    

    void Start()
    {
        manager = Singleton<GameManager>.Instance;

        paths = spawners.GetComponentsInChildren<PathEditor>();

        // One coroutine per ability, so the cooldowns run independently and in parallel.
        for(int i = 0; i < abilities.Length;i++){
            StartCoroutine(CastSpell(i));
        }
        
        manager.ObservePlayer(SetUIAbilities);
        manager.ObservePause(Pause,Resume);
    }

    void Pause() { pause = true; }
    void Resume() { pause = false; }

    private void OnDisable() {
        manager.UnobservePlayer(SetUIAbilities);
        manager.UnobservePause(Pause,Resume);
    }

    void Update()
    {
        // The x and z scale equal range, the diameter of the OverlapSphere of radius range/2 that
        // a cast uses, so the cursor outlines the hit area.
        transform.localScale = new Vector3(ActualAbility.range,transform.localScale.y,ActualAbility.range);
        RaycastHit rayHit;
        // Only colliders on layers in mask 512 are hit. A miss hides the cursor.
        if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out rayHit,Mathf.Infinity,512))
        {
            var hitCollider = rayHit.collider;
            var hitTransform = hitCollider.transform;
            
            if(!GetComponent<Renderer>().enabled)
            {
                GetComponent<Renderer>().enabled = true;
            }

            transform.position = new Vector3(rayHit.point.x,rayHit.point.y + 0.1f,rayHit.point.z);   
                        //se non ho nessun figlio
            if(hitCollider.CompareTag("TreeSpawn") && hitTransform.childCount == 1)
            {
                //prendo il figlio che è il suo leaf
                hologram = hitCollider.transform.GetChild(0).gameObject;
                // A spawn point with exactly one child holds only its hologram. A planted tree
                // becomes a second child, so planted points fail the check above.
                if(!hologram.GetComponent<Renderer>().enabled)
                {
                    hologram.GetComponent<Renderer>().enabled = true;
                }
                
                if(Singleton<InputController>.Instance.TreePlacement && manager.CanSpawnTree(treeCost))
                {
                    // The effect and sound start only on the first held frame, and partPlaying
                    // keeps later frames from spawning more.
                    if(!partPlaying)
                    {
                        //disattivo il leaf
                        hologram.SetActive(false);

                        part = Instantiate(treeSpawnPrefab,hitTransform.position,treeSpawnPrefab.transform.rotation);
                        
                        PlayClip(treeSpawning);
                        partPlaying = true;
                    }
                    // Held time accumulates each frame. Once it reaches timeToPlantTree (1 s by
                    // default, about 60 frames at 60 fps), the next frame plants the tree instead.
                    if(timer < timeToPlantTree)
                    {
                        timer += Time.deltaTime;
                        Debug.Log(timer);
                    }
                    else
                    {
                        partPlaying = false;
                        Destroy(part);
                        PlayClip(treeSpawned);
                        Debug.Log("albero creato");
                        var newTree = Instantiate(tree,hitTransform.position,tree.transform.rotation);
                        // Parenting the tree to the spawn point raises its child count to two, so
                        // the point stops being offered. The cost is then charged and the timer
                        // restarted.
                        newTree.transform.parent = hitTransform;
                        manager.RemoveResources(treeCost);
                        timer = 0;
                        
                    }
                }
                else
                {
                    // Releasing the input, or lacking resources or tree room mid-hold, cancels the
                    // planting: the effect is destroyed, the hologram shown again and progress
                    // lost.
                    partPlaying = false;
                    Destroy(part);
                    hologram.SetActive(true);
                    timer = 0;
                }

                if(manager.CanSpawnTree(treeCost))
                {
                    hologram.GetComponent<HologramTree>().setMaterialColor(hologram.GetComponent<HologramTree>().canPlaceTree);
                }else
                {
                    hologram.GetComponent<HologramTree>().setMaterialColor(hologram.GetComponent<HologramTree>().cantPlaceTree);        
                }
            
            }
            else
            {
                partPlaying = false;
                Destroy(part);
                if(hologram != null){
                    hologram.GetComponent<Renderer>().enabled = false;
                }

                // Only the planting sound is stopped; any other clip on the source keeps playing.
                if(audioSource.clip == treeSpawning)
                {
                    audioSource.Stop();
                }
                timer = 0;
            }
        }
        else
        {
            GetComponent<Renderer>().enabled = false;
        }


    }

    void PlayClip(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }

    #region Abilities

        public IEnumerator CastSpell(int index)
        {
            while(true)
            {
                // The full cooldown is announced to the UI at its start, before any time has
                // passed.
                manager.FillAbility(abilities[index].cooldown,index);
                float cooldown = 0;
                while(cooldown < abilities[index].cooldown)
                {

                    cooldown += Time.deltaTime;

                    // While paused the counter does not advance, and the extra null yield makes
                    // each loop step span at least one frame.
                    yield return new WaitWhile(()=>pause);

                    yield return null;
                }
                
                // Spell is polled every frame and returns the ability it cast, or null. The
                // cooldown restarts only when the returned ability is this coroutine's own.
                yield return new WaitUntil(()=>Spell(index) == abilities[index]);
            }
        }

        PlayerSpell Spell(int index)
        {

            // The final spell is the one after the current index and is cast by the Armageddon
            // input, when that next index exists.
            if(Singleton<InputController>.Instance.Armageddon && actualAbilityIndex + 1 < abilities.Length && manager.HasRequiredResources(abilities[actualAbilityIndex + 1].cost) && abilities[index] == abilities[actualAbilityIndex + 1])
            {
                // The index moves to the final spell so that ActualAbility names it for the
                // charge, the effects and the return value. ChangeSpell sets it back to 0 after
                // 0.1 s.
                actualAbilityIndex++;
                
                manager.RemoveResources(ActualAbility.cost);
                foreach(PathEditor path in paths)
                {
                    // One effect is created per path and given that path through
                    // ReversePathFollowing. The sound is assigned and played again for each path.
                    Instantiate(ActualAbility.particleEffect, transform.position,Quaternion.identity).GetComponent<ReversePathFollowing>().setPath(path);
                    audioSource.clip = ActualAbility.spellSFX;
                    audioSource.PlayOneShot(ActualAbility.spellSFX);
                }

                var toReturn = ActualAbility;

                StartCoroutine(ChangeSpell(0));

                return toReturn;
            }

            // An ordinary cast needs the cast input, enough resources, this coroutine's ability to
            // be the current one, and a spell not marked final.
            if(Singleton<InputController>.Instance.SpellCast && manager.HasRequiredResources(ActualAbility.cost) && abilities[index] == ActualAbility && !ActualAbility.isFinalSpell)
            {

                //eseguo l'incantesimo
                manager.RemoveResources(ActualAbility.cost);
                Debug.Log("casted" + ActualAbility.name);
                if(ActualAbility.particleEffect != null)
                {
                    audioSource.clip = ActualAbility.spellSFX;
                    audioSource.PlayOneShot(ActualAbility.spellSFX);
                    // The effect is destroyed 5 seconds after it is created.
                    Destroy(Instantiate(ActualAbility.particleEffect, transform.position,Quaternion.identity),5);
                }
                // Each collider within half the range that has an EnemyBehaviour on its own
                // transform takes the ability's damage; other colliders are skipped.
                var enemies = Physics.OverlapSphere(transform.position, ActualAbility.range / 2);           
                foreach(var col in enemies)
                {
                    EnemyBehaviour enemy = col.transform.GetComponent<EnemyBehaviour>();
                    if(enemy != null)
                    {
                        enemy.Damage(ActualAbility.damage);
                    }
                }



                var toReturn = ActualAbility;

                StartCoroutine(ChangeSpell(0)); 
                return toReturn;
            }

            // Null means nothing was cast this frame, so CastSpell keeps waiting.
            return null; 

        }

        public void StartChangeSpell(int spell)
        {
            StartCoroutine(ChangeSpell(spell));
        }
        public IEnumerator ChangeSpell(int spell)
        {
            // The index changes 0.1 s later, so until then ActualAbility and the cursor scale
            // still follow the spell just cast.
            yield return new WaitForSeconds(0.1f);
            actualAbilityIndex = spell;
        }

        #region Invio in UIController

            public void SetUIAbilities(System.Action<int,bool> EnableOrDisable)
            {
                for(int i = 0; i < abilities.Length;i++)
                {
                    // GameManager calls this with its HandleUIAbilities delegate, and each ability
                    // is reported as enabled when its cost is affordable.
                    EnableOrDisable(i,manager.HasRequiredResources(abilities[i].cost));
                }
            }


        #endregion
        

    #endregion
}
