/*
 * Keeps the match HUD in step with GameManager and WaveManager events: tree count, resources with
 * a short change popup, wave banner, ability button states and cooldown fills. It shows the pause
 * panel and the blur panel, the main camera's first child, on pause, and the blur alone at match
 * end. Its own first child stays hidden until only one scene is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour, IMatchLoosed, IMatchWon
{
  public Text treesText;
  public string LevelName;
  public Text LevelText;
  public Text resourcesText;
  public Text wavesText;
  public GameObject pausePanel;
  public Image[] abilityImages;
  [Range(0, 255)]
  public float blur;
  private GameObject blurPanel;
  private bool pause;
  private GameManager manager;
  public Text resourrceChangeShowPoint;
  public Text waveChangedText;

  private void Awake()
  {
    StartCoroutine(WaitToEnable());
  }
  public void Start()
  {
    manager = Singleton<GameManager>.Instance;
    // OnDisable removes these same handlers, so both lists must be kept matching.
    manager.ObserveUI(UpdateTrees, UpdateResources, EnableOrDisable, StartChargeAbility);

    manager.ObservePause(SetPause, SetResume);
    Singleton<WaveManager>.Instance.ObserveUI(UpdateWave);

    blurPanel = Camera.main.transform.GetChild(0).gameObject;
    if (blurPanel == null)
    {
      blurPanel = Camera.main.transform.GetChild(0).gameObject;
    }
    blurPanel.SetActive(false);
    LevelText.text = LevelName;

  }
  public void OnDisable()
  {
    manager.UnobserveUI(UpdateTrees, UpdateResources, EnableOrDisable, StartChargeAbility);
    manager.UnobservePause(SetPause, SetResume);
    Singleton<WaveManager>.Instance.UnobserveUI(UpdateWave);

  }
  private void UpdateTrees(int treesCost, int actualResources)
  {
    // Integer division gives how many trees can be afforded: 250 resources at cost 100 show x2.
    treesText.text = $"x{actualResources / treesCost}";
  }
  private void UpdateResources(int nResources, int resource)
  {
    this.resourcesText.text = $"{nResources}";
    // resource is the change, shown by COshowResource.
    StartCoroutine(COshowResource(resource));
  }
  private void UpdateWave(int currentWave, int lastWave)
  {
    wavesText.text = $"Ondata {currentWave} di {lastWave}";

    waveChangedText.transform.parent.gameObject.SetActive(true);
    waveChangedText.text = $"Ondata {currentWave} in arrivo";

    // Hides the banner two seconds later.
    StartCoroutine(COResetText());
  }
  private void StartChargeAbility(float cooldownMax, int index)
  {
    StartCoroutine(ChargeAbility(cooldownMax, index));
  }
  private void SetPause()
  {
    HandlePause(true);
  }
  private void SetResume()
  {
    HandlePause(false);
  }
  private void HandlePause(bool isPause)
  {
    pause = isPause;
    pausePanel.SetActive(isPause);

    if (blurPanel == null)
    {
      blurPanel = Camera.main.transform.GetChild(0).gameObject;
    }
    blurPanel.SetActive(isPause);
    // blur is the shader's _Size, set again on every pause and resume.
    blurPanel.GetComponent<Renderer>().material.SetFloat("_Size", blur);
  }

  private void DefaultEndMatch()
  {
    if (blurPanel == null)
    {
      blurPanel = Camera.main.transform.GetChild(0).gameObject;
    }
    blurPanel.SetActive(true);
    // Setting pause holds every running ChargeAbility at its WaitWhile.
    pause = true;
  }
  
  public void MatchLoosed()
  {
    DefaultEndMatch();
  }

  public void MatchWon()
  {
    DefaultEndMatch();
  }
  private void EnableOrDisable(int index, bool enable)
  {
    // index must be valid for abilityImages, and each image needs a Button and an
    // AbilityShaderManager.
    abilityImages[index].GetComponent<Button>().interactable = enable;
    if (enable)
    {
      abilityImages[index].GetComponent<AbilityShaderManager>().EnableAbility();
    }
    else
    {
      abilityImages[index].GetComponent<AbilityShaderManager>().DisableAbility();
    }
  }
  IEnumerator COshowResource(int resource)
  {
    
    // A change of 0 leaves the text as it was; it is still cleared after half a second.
    if (resource != 0)
    {
      if (resource > 0)
      {
        resourrceChangeShowPoint.color = Color.blue;
        resourrceChangeShowPoint.text = "+" + resource.ToString();
      }
      else
      {
        resourrceChangeShowPoint.text = resource.ToString();
        resourrceChangeShowPoint.color = Color.red;

      }
    }
    yield return new WaitForSeconds(0.5f);
    resourrceChangeShowPoint.text = "";
  }
  

  IEnumerator ChargeAbility(float cooldownMax, int index)
  {
    float cooldown = 0;

    // _Threshold falls from 1 to 0 over cooldownMax seconds; with cooldownMax 4, one second in it
    // is 0.75.
    abilityImages[index].material.SetFloat("_Threshold", 1);
    while (cooldown < cooldownMax)
    {
      cooldown += Time.deltaTime;
      abilityImages[index].material.SetFloat("_Threshold", (cooldownMax - cooldown) / cooldownMax);
      // Paused frames are held here, so paused time is not counted.
      yield return new WaitWhile(() => pause);
      yield return null;
    }
    // The last step can overshoot below zero, so the fill ends exactly at 0.
    abilityImages[index].material.SetFloat("_Threshold", 0);
  }

  IEnumerator COResetText()
  {
    yield return new WaitForSeconds(2f);
    waveChangedText.text = "";
    waveChangedText.transform.parent.gameObject.SetActive(false);
  }

  IEnumerator WaitToEnable()
  {
    GameObject allUI = transform.GetChild(0).gameObject;
    allUI.SetActive(false);
    // Holds the HUD hidden while any other scene is also loaded.
    yield return new WaitUntil(() => UnityEngine.SceneManagement.SceneManager.sceneCount == 1);
    allUI.SetActive(true);
  }
}
