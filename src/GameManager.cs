/*
 * Holds the central match state: a tree count, a clamped resource pool and a live-enemy counter,
 * plus the events that keep UI, player and enemies in step. A resource change raises
 * OnResourcesChanged and OnTreesChanged and, through SetUIAbilities, asks the player to report
 * which abilities are affordable via HandleUIAbilities. A coroutine started in Start raises
 * OnPause and OnResume on alternate presses of the pause input. Match end is pushed to each
 * behaviour found at Start that implements IMatchLoosed or IMatchWon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(WaveManager))]
public class GameManager : Singleton<GameManager>
{
    #region Eventi
        public event System.Action<int,int> OnTreesChanged;
        public event System.Action<int,int> OnResourcesChanged;
        public event System.Action<int, bool> HandleUIAbilities;
        public event System.Action<System.Action<int, bool>> SetUIAbilities;
        public event System.Action<float,int> OnFillUI;


        public event System.Action OnPause;
        public event System.Action OnResume;

    #endregion

    public int maxTrees;
    public int maxResources;
    public int actualResources;

    int actualTrees;
    
    int enemiesCounter;
    public int EnemiesCounter => enemiesCounter;
    public int ActualTrees => actualTrees;


    /// <summary>
    /// This is a snapshot taken in Start. Behaviours created afterwards are not in it and are not
    /// told when the match ends.
    /// </summary>
    MonoBehaviour[] allMono;
    
    public override void Awake() 
    {
        base.Awake();
        actualTrees = 0;
        enemiesCounter = 0;
    }

    private void Start() 
    {
        StartCoroutine(HandlePause());
        allMono = FindObjectsOfType<MonoBehaviour>();
    }

    #region Tree, Resources

        public void AddTree()
        {
            actualTrees++;
        }

        public void RemoveTree()
        {
            actualTrees--;
        }

        public void AddResources(int resources)
        {
            
            // The pool stays within [0, maxResources]. With 8 held, removing 5 leaves 3; with
            // maxResources 20, adding 15 to 10 gives 20; removing more than is held floors at 0.
            actualResources = Mathf.Clamp(actualResources + resources,0,maxResources);
            // These two fire only when both have subscribers. Listeners get the requested change,
            // not the amount actually applied after clamping.
            if(OnResourcesChanged != null && SetUIAbilities != null)
            {
                OnResourcesChanged(actualResources,resources);
                SetUIAbilities(HandleUIAbilities);
            }
            // Tree listeners receive the treeCost of the PlayerController in this object's
            // children along with the new total.
            if(OnTreesChanged != null)
                OnTreesChanged(GetComponentInChildren<PlayerController>().treeCost,actualResources);
        }

        public void RemoveResources(int resources)
        {
            AddResources(-resources);
        }


    #endregion

    #region Enemies
        public void AddEnemy()
        {
            enemiesCounter++;
        }
        
        public void RemoveEnemy()
        {
            enemiesCounter--;
        }


    #endregion
    public bool CanSpawnTree(int treeCost)
    {
        // Both limits apply, so with maxTrees planted the result is false whatever the resources.
        return actualTrees < maxTrees && actualResources >= treeCost;
    }

    public bool HasRequiredResources(int cost)
    {
        return actualResources >= cost;
    }

    public void FillAbility(float cooldown, int index)
    {
        
        // OnFillUI is invoked without a null check, so a handler must already be registered
        // through ObserveUI.
        OnFillUI(cooldown,index);
    }

    #region Match
    
        public void WaitForEnd()
        {
            StartCoroutine(CoWaitForEnd());
        }

        public IEnumerator CoWaitForEnd()
        {
            // Resumes only once enemiesCounter is negative, which takes more RemoveEnemy calls
            // than AddEnemy calls, then declares the win.
            yield return new WaitUntil(()=>enemiesCounter < 0);

            WonMatch();
        }

        public void LosedMatch()
        {
            Singleton<InputController>.Instance.DisableInputs();
            Singleton<InputController>.Instance.enabled = false;

            foreach(MonoBehaviour mono in allMono)
            {
                if(mono is IMatchLoosed mat)
                {
                    mat.MatchLoosed();
                }
            }
        }

        public void WonMatch()
        {
            foreach(MonoBehaviour mono in allMono)
            {
                if(mono is IMatchWon mat)
                {
                    mat.MatchWon();
                }
            }
        }

    #endregion

    #region Observer Eventi

        public void ObserveUI(System.Action<int,int> UpdateTrees,System.Action<int,int> UpdateResources,System.Action<int,bool> EnableDisableUI,System.Action<float,int> FillUI)
        {
            OnTreesChanged += UpdateTrees;
            OnResourcesChanged += UpdateResources;
            HandleUIAbilities += EnableDisableUI;
            OnFillUI += FillUI;

            // A new subscriber is sent the current values at once, with a resource change of 0.
            // This runs every subscriber of both events, not only the new one.
            OnTreesChanged(GetComponentInChildren<PlayerController>().treeCost,this.actualResources);
            OnResourcesChanged(actualResources,0);
        }


        #region Unobserve Methods
        
            public void UnobserveUI(System.Action<int,int> UpdateTrees,System.Action<int,int> UpdateResources,System.Action<int,bool> EnableDisableUI, System.Action<float,int> FillUI)
            {
                OnTreesChanged -= UpdateTrees;
                HandleUIAbilities -= EnableDisableUI;
                OnFillUI -= FillUI;
                OnResourcesChanged -= UpdateResources;

            }

            public void ObservePlayer(System.Action<System.Action<int,bool>> SetAbilities)
            {
                SetUIAbilities += SetAbilities;

                // Runs every SetUIAbilities subscriber at once with the current HandleUIAbilities
                // delegate, so ability buttons match the present resources.
                SetUIAbilities(HandleUIAbilities);
            }

            public void UnobservePlayer(System.Action<System.Action<int, bool>> SetAbilities)
            {
                SetUIAbilities -= SetAbilities;
            }

        #endregion

    #endregion

    #region Pausa

        public void ObservePause(System.Action PauseFunc,System.Action ResumeFunc)
        {
            OnPause += PauseFunc;
            OnResume += ResumeFunc;
        }

        public void UnobservePause(System.Action PauseFunc,System.Action ResumeFunc)
        {
            OnPause -= PauseFunc;
            OnResume -= ResumeFunc;
        }

        public void Resume()
        {
            OnResume();
        }

        public void Pause()
        {
            OnPause();
        }

        IEnumerator HandlePause()
        {
            while(true)
            {
                // Waits for a press and pauses, then skips one frame so the next WaitUntil does
                // not see the same press again. The second press resumes, and the loop repeats.
                yield return new WaitUntil(()=>Singleton<InputController>.Instance.PausePressed);

                OnPause();

                Debug.Log("pause");
                yield return null;
                yield return new WaitUntil(()=>Singleton<InputController>.Instance.PausePressed);

                OnResume();
                Debug.Log("resume");
                yield return null;
            }
        }


    #endregion
}
