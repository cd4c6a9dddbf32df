/*
 * Creates the background audio object unless one already exists in the scene.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
  public GameObject audioBackground;
  private void Start()
  {
    if (FindObjectOfType<AudioBackgroundKeeper>() == null)
      Instantiate(audioBackground);
  }
}
