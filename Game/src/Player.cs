/*
 * Central player component. It holds the movement, camera and audio modules and the UI references,
 * and it swaps input between the Player and UI action maps for dialogue. On Awake it sends itself
 * to its modules through SetPlayer and announces the initial unpaused state.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class Player : MonoBehaviour {
    public PlayerData data;
    [Space]
    [SerializeField] private PlayerMovement playerMovement;
    [SerializeField] private PlayerCamera playerCamera;
    [SerializeField] private PlayerAudio playerAudio;
    [Space]
    [SerializeField] private UseInteraction useInteraction;
    [SerializeField] private UseGrab useGrab;

    private bool isPause;
    
    public Camera uiCamera;

    public UIFade fade;
    public SearchQuestUI questUI;
    public LetterUI letterUI;
    public DoprosUI doprosUI;

    public PlayerMovement Movement { get => playerMovement; set => playerMovement = value; }
    public PlayerCamera Camera { get => playerCamera; set=>playerCamera = value; }
    public PlayerAudio Audio { get => playerAudio; set => playerAudio = value; }

    private const string uiActionMap = "UI";
    private const string playerActionMap = "Player";
    
    /// <summary>
    /// Raised with the new state on every Pause call. Pause itself changes only the stored flag.
    /// </summary>
    public event Action<bool> OnPause;


    public void LookToTarget(Transform targetTransform) {
        playerCamera.LookToTarget(targetTransform);
    }
    private void Awake() {
        BroadcastMessage("SetPlayer", this);
        // isPause is still false here, so listeners receive an unpaused state.
        Pause(isPause);
    }

    public void Pause(InputAction.CallbackContext context) {
        // Only the started phase acts, so the performed and canceled callbacks of the same press
        // are ignored. This path can only pause, never unpause.
        if (!context.started) return;
        Pause(true);
    }

    public void Pause(bool isPause) {
        this.isPause=isPause;
        OnPause?.Invoke(isPause);
    }

    public void EnableDialogueMode(bool enable, Dialogue dialogue) {
        // The handler unsubscribes itself before restoring input, so one exit runs it once and
        // each new dialogue gets a fresh subscription.
        void OnExitHandler() {
            dialogue.OnExit -= OnExitHandler;
            EnableDialogueMode(false, dialogue);
        }

        if (enable) {
            dialogue.OnExit += OnExitHandler;
            data.inputAsset.FindActionMap(playerActionMap).Disable();
            data.inputAsset.FindActionMap(uiActionMap).Enable();

            // Enter runs after the maps switch, so the dialogue already receives UI input.
            dialogue.Enter();
        }
        else {
            data.inputAsset.FindActionMap(playerActionMap).Enable();
            data.inputAsset.FindActionMap(uiActionMap).Disable();
        }
    }

    /// <summary>
    /// Uses the same map switch as entering dialogue, without a dialogue.
    /// </summary>
    public void DisableInput() {
        data.inputAsset.FindActionMap(playerActionMap).Disable();
        data.inputAsset.FindActionMap(uiActionMap).Enable();
    }

    public void EnableInput() {
        data.inputAsset.FindActionMap(playerActionMap).Enable();
        data.inputAsset.FindActionMap(uiActionMap).Disable();
    }

    public void Teleport(Transform target){
        var cc=GetComponent<CharacterController>();
        // An enabled CharacterController can override a direct transform change, so it is turned
        // off around the move.
        cc.enabled=false;
        transform.SetPositionAndRotation(target.position,target.rotation);
        cc.enabled=true;
    }

    public bool GetGroundInfo(out RaycastHit groundHit) {
        // Casts straight down from the pivot, up to groundInfoCheckDistance, against
        // groundLayerMask only. groundHit is meaningful only when this returns true.
        return Physics.Raycast(transform.position, Vector3.down, out groundHit, data.groundInfoCheckDistance, data.groundLayerMask);
    }

    public void ExitGame() {
        Application.Quit();
    }

    public void UpdateSettings() {
        Camera.UpdateSettings();
    }
}
