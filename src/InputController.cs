/*
 * Turns raw key and mouse state into per-frame action flags that other code reads through the
 * properties, each forced false while the game is paused. Pause state comes from the GameManager
 * observer registered in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputController : Singleton<InputController>
{
  private bool moveCameraRight;
  private bool moveCameraLeft;
  private bool spellCast;
  private bool collectResource;
  private bool treePlacement;
  private bool pausePressed;

  private PlayerController playerController;


  private bool pause;
  
  [SerializeField]
  private KeyCode
    cameraLeftKey = KeyCode.A,
    cameraRightKey = KeyCode.D,
    spellCastKey = KeyCode.Mouse0,
    collectResourceKey = KeyCode.Mouse1,
    treePlacementKey = KeyCode.Mouse1,
    pauseKey = KeyCode.Escape;

  [SerializeField]
  private KeyCode[] skillsKeys = { KeyCode.Q, KeyCode.E };
  [SerializeField]
  private KeyCode armageddonKey = KeyCode.Space;

  private bool armageddon;

  public bool MoveCameraRight { get { return moveCameraRight; } }
  public bool MoveCameraLeft { get { return moveCameraLeft; } }
  public bool SpellCast { get { return spellCast; } }
  public bool CollectResource { get { return collectResource; } }
  public bool TreePlacement { get { return treePlacement; } }
  public bool PausePressed { get { return pausePressed; } }
  public bool Armageddon { get { return armageddon; } }
  public override void Awake()
  {
    base.Awake();
    playerController = GetComponent<PlayerController>();
  }
  void Start()
  {
    Singleton<GameManager>.Instance.ObservePause(Pause, Resume);
  }

  void OnDestroy()
  {
    Singleton<GameManager>.Instance.UnobservePause(Pause, Resume);
  }

  void Pause() { pause = true; }
  void Resume() { pause = false; }

  public void DisableInputs()
  {
    moveCameraLeft = moveCameraRight = spellCast = collectResource = treePlacement = armageddon = false;
  }

  void Update()
  {
    // While the pointer is over a UI element, these four flags are not updated and keep their
    // values from the last frame it was not.
    if (!EventSystem.current.IsPointerOverGameObject())
    {
        spellCast = !pause &&  Input.GetKey(spellCastKey);
        // Collect and tree placement share Mouse1 by default; collect is true only on the press
        // frame, placement for as long as the button is held.
        collectResource = !pause && Input.GetKeyDown(collectResourceKey);
        treePlacement = Input.GetKey(treePlacementKey) && !pause;
        armageddon = Input.GetKeyDown(armageddonKey) && !pause;
    }

    moveCameraLeft = !pause && Input.GetKeyDown(cameraLeftKey);
    moveCameraRight = !pause && Input.GetKeyDown(cameraRightKey);

    // Not gated by pause; on a press every other action flag is cleared for this frame.
    pausePressed = Input.GetKeyDown(pauseKey);
    if (pausePressed)
      DisableInputs();

  }
}
