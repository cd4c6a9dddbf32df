/*
 * Tree whose health is shown as a row of heart icons, one per hpMax/numHeart share of health, that
 * shrink and vanish as damage comes in. A hit also flashes a tinted spotlight, spawns a hit
 * particle and plays sound; death spawns a particle, hides the tree and destroys it. Each tree
 * adds itself to the GameManager's count in Start and removes itself in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreeBehaviour : DamageableMonoBehaviour
{
  public float heartOffSet = 5;
  public float heartScale = 5;

  public float heartGoSpeed = 0.1f;
  private bool firstShot = true;
  public Color spotlightcolorOnResourceReady;
  public Color spotlightcolorOnGotHit;
  public GameObject spotlight;
  public float spotligtDuration;
  private Material mat;


  public GameObject heartBar;
  public GameObject heart;

	public List<GameObject> heartList;
  private float heartOffSetCorrection;

  private float heartbar;
  private float localbar;

  private float maxBarX;
  private float maxBarY;
  private float maxBarZ;

  public int numHeart;
  private int count;
	private bool partRun = false;
  [SerializeField] private GameObject deathParticle;
  [SerializeField] private GameObject hitParticle;

  private AudioSource audioSource;

  public AudioClip getDamageSFX;

  Coroutine coroutine;
	// Use this for initialization
  protected virtual void Start () {
    mat = spotlight.GetComponent<Renderer>().material;
    spotlight.SetActive(false);
    Singleton<GameManager>.Instance.AddTree();
    heartList = new List<GameObject>();
    // Centres the row around the bar's z; with heartOffSet 5 and numHeart 4 the correction is 8,
    // giving z offsets -8, -3, 2 and 7.
    heartOffSetCorrection = (heartOffSet * numHeart) / 2.5f;
    for (int i=0;i<numHeart;i++)
		{
      GameObject h = Instantiate(heart, new Vector3(heartBar.transform.position.x, heartBar.transform.position.y, heartBar.transform.position.z+(heartOffSet*i)-heartOffSetCorrection), Quaternion.Euler(90, 180, 90),heartBar.transform) ;
      heartList.Add(h);
      heartList[i].transform.localScale = new Vector3(heartList[i].transform.localScale.x * heartScale, heartList[i].transform.localScale.y * heartScale, heartList[i].transform.localScale.z * heartScale);
		}
    // count is the index of the heart that takes the next damage, starting from the last one.
    count = numHeart - 1;
    heartbar = hpMax / numHeart;
    heartBar.SetActive(false);
    // Heart 0's scaled size is taken as a full heart.
    maxBarX = heartList[0].transform.localScale.x;
    maxBarY = heartList[0].transform.localScale.y;
    maxBarZ = heartList[0].transform.localScale.z;
    audioSource = GetComponent<AudioSource>();
    
    
	}

  public override void HandleDamage()
  {
    TreeHpMonitor();
    audioSource.Play();
    spotlight.SetActive(true);
    // Stopping the running timer lets each new hit keep the spotlight on for the full
    // spotligtDuration.
    if (coroutine != null)
      StopCoroutine(coroutine);
    coroutine = StartCoroutine(COStopSpotlight());
    mat.SetColor("_TintColor", spotlightcolorOnGotHit);
    Instantiate(hitParticle, transform.position, transform.rotation);
    PlayClip(getDamageSFX);
  }

  public override void HandleDeath()
  {
    // partRun makes repeated calls spawn only one death particle.
    if (!partRun)
    {
      Destroy(Instantiate(deathParticle, transform.position, transform.rotation), 5);
      gameObject.SetActive(false);
      partRun = true;
    }
    Destroy(gameObject, 1);
  }

  protected void PlayClip(AudioClip clip)
  {
    audioSource.clip = clip;
    // Swaps the clip but only starts playback when the source is idle.
    if(!audioSource.isPlaying)
      audioSource.Play();
  }

  IEnumerator COStopSpotlight()
  {
    yield return new WaitForSeconds(spotligtDuration);
    spotlight.SetActive(false);
  }

	protected void TreeHpMonitor()
	{
    HeartShow();
    // This is the health left in the current heart. Hp 60 of 100 with 4 hearts and count 3 gives
    // -15: heart 3 hides, count drops to 2 and heart 2 is measured in turn.
    localbar = Hp - ((hpMax / numHeart) * count);
    if (localbar >= 1)
			{
        // Scales the heart by its remaining share: continuing the 60-of-100 case, count 2 gives
        // localbar 10, so 10/25 = 0.4 of full size.
        heartList[count].transform.localScale = new Vector3(maxBarX*( (localbar * 100 / heartbar) / 100), maxBarY * ((localbar * 100 / heartbar) / 100), maxBarZ * ((localbar * 100 / heartbar) / 100));
      }
		else
		{
      heartList[count].SetActive(false);
      count--;
      TreeHpMonitor();
    }	
	}
  protected void HeartShow()
	{
    if (firstShot)
		{
      heartBar.SetActive(true);
      firstShot = false;
     }
	}

  protected void OnDestroy()
  {
    Singleton<GameManager>.Instance.RemoveTree();
  }
}
