/*
 * Makes a resource ready on this tree every drop.secondsForDrop seconds, waits for the player to
 * tap it, then adds drop.quantity to the GameManager's resources and starts over. The countdown
 * stops advancing while the game is paused or once the match is won; the wait for the tap is not
 * gated by pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Drop : MonoBehaviour, IMatchWon
{
  [SerializeField]
  private GameObject resourceSpawnPoint;
  [SerializeField]
  private GameObject resourceToShow;

  public DropData drop;
  private TreeBehaviour tree;
  private bool pause;
  private AudioSource audioSource;

  private void Awake()
  {
    audioSource = GetComponent<AudioSource>();
  }
  void Start()
  {
    tree = GetComponent<TreeBehaviour>();
    resourceToShow.SetActive(false);
    StartCoroutine(DropOverTime());
    Singleton<GameManager>.Instance.ObservePause(Pause, Resume);

  }

  private void OnDisable()
  {
    Singleton<GameManager>.Instance.UnobservePause(Pause, Resume);
    
  }

  private void Pause() { pause = true; }
  private void Resume() { pause = false; }

  public IEnumerator DropOverTime()
  {
    while (true)
    {
      float cooldown = 0;
      while (cooldown < drop.secondsForDrop)
      {
        cooldown += Time.deltaTime;
        // Frames spent paused are held here, so only unpaused frame time adds to the cooldown.
        yield return new WaitWhile(() => pause);
        yield return null;
      }
      resourceToShow.SetActive(true);
      PlayClip(drop.resourcesReadySFX);
      // Clicked is polled once per frame and plays the pickup effects itself when it succeeds.
      yield return new WaitUntil(() => Clicked());
      Singleton<GameManager>.Instance.AddResources(drop.quantity);
    }
  }
  private void PlayClip(AudioClip clip)
  {
    audioSource.clip = clip;
    audioSource.Play();
  }
  public bool Clicked()
  {
    RaycastHit hit;
    // Succeeds only for Tap drops, when the collect input fired this frame and the mouse ray's
    // first hit is this very object tagged Tree.
    if (drop.collectType == DropData.CollectType.Tap &&
      Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)
    && hit.collider.gameObject.CompareTag("Tree") && Singleton<InputController>.Instance.CollectResource &&
       hit.collider.gameObject == transform.gameObject)
    {
      if (drop.spawnedParticle != null)
        Destroy(Instantiate(drop.spawnedParticle, resourceSpawnPoint.transform.position, resourceSpawnPoint.transform.rotation), 5.0f);
      resourceToShow.SetActive(false);
      PlayClip(drop.resourcePickedUpSFX);
      return true;
    }
    return false;
  }

  public void MatchWon()
  {
    pause = true;
  }
}
