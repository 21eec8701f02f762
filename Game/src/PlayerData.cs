/*
 * Stores all tunable player settings in one asset: input actions, camera look, FOV, head bob,
 * crouch heights, speeds, acceleration, jump, gravity, animation blend values and the ground mask.
 * It also provides the display text of an input binding. Whenever the asset is edited, it asks
 * each speed setting to recompute its maximum.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[CreateAssetMenu(fileName = "Player Data", menuName = "Game/Player/Player Data")]
public class PlayerData : ScriptableObject {
    public InputActionAsset inputAsset;
    public PlayerFootstepsData footstepsData;

    [Header("Camera")] public float verticalLimit = 80.0f;

    [Header("Camera Look")]
    [Tooltip("Smooth the mouse-look (reduces jitter, adds slight glide).")]
    public bool lookSmoothing = true;
    [Tooltip("Smoothing time for the look when lookSmoothing is on.")]
    public float lookSmoothTime = 0.03f;
    [Tooltip("Scales the saved sensitivity so the look is frame-rate independent.")]
    public float lookSensitivityScale = 0.02f;

    [Header("Camera FOV")]
    [Tooltip("Extra FOV added on top of the camera's base FOV while sprinting.")]
    public float sprintFovOffset = 12.0f;
    [Tooltip("How fast the FOV reacts to sprinting (Lerp factor).")]
    public float fovChangeSpeed = 8.0f;

    [Header("Camera Head Bob")]
    public bool headBob = true;
    [Tooltip("Base step frequency of the head bob while walking.")]
    public float headBobFrequency = 9.0f;
    [Tooltip("Base vertical amplitude of the head bob (meters).")]
    public float headBobAmplitude = 0.045f;
    [Tooltip("Frequency/amplitude multiplier while running.")]
    public float headBobRunMultiplier = 1.6f;
    [Tooltip("Frequency/amplitude multiplier while crouching.")]
    public float headBobCrouchMultiplier = 0.55f;
    [Tooltip("How fast the bob blends in/out (Lerp factor).")]
    public float headBobSmoothing = 12.0f;

    [Header("Head and Body Position")]
    [Range(0, 1), Tooltip("Положение камеры при присяде в процентах")]
    public float headPositionRatio = 0.9f;
    [Range(0, 1), Tooltip("Положение тела при присяде в процентах")]
    public float bodyPositionRatio = 0.5f;

    [Header("Controller Height")]
    public float standHeight = 1.8f;
    public float crouchHeight = 0.9f;
    [Space]
    public float heightChangeSpeed = 10.0f;

    [Header("Speed")]
    public MovementSpeed walkSpeed;
    public MovementSpeed runSpeed;
    public MovementSpeed crouchSpeed;

    [Header("Movement")]
    public float inputDeadZone = 0.1f;

    [Header("Acceleration")]
    public float walkAcceleration = 10.0f;
    public float runAcceleration = 20.0f;
    public float crouchAcceleration = 5.0f;

    [Header("Deceleration")]
    public float standingDeceleration = 15.0f;
    public float crouchingDeceleration = 5.0f;

    [Header("Jump")]
    public float jumpHeight = 1.0f;
    public float jumpTime = 0.5f;
    public float jumpCooldown = 0.2f;
    public float jumpGraceHeight = 0.15f;
    [Header("Falling")]
    public bool airControl;
    public float airControlFactor = 0.5f;
    /// <summary>
    /// This is negative because it caps a downward speed, matching the sign of gravity.
    /// </summary>
    public float maxFallSpeed = -20.0f;

    /// <summary>
    /// Gravity is negative, so downward velocity is negative.
    /// </summary>
    [Header("Gravity")]
    public float gravity = -9.81f;
    public float groundStick = 10.0f;
    public float groundDebounceTime = 0.1f;
    /// <summary>
    /// This is the ray length for Player.GetGroundInfo; anything farther away counts as not
    /// grounded for the animator.
    /// </summary>
    public float groundInfoCheckDistance = 1.0f;

    [Header("Animation")]
    public float animationSmoothTime = 0.1f; 
    /// <summary>
    /// PlayerAnimation uses this both against the current speed and, squared, against the
    /// horizontal velocity.
    /// </summary>
    public float animationDeadZone = 0.08f;

    /// <summary>
    /// These are the magnitudes given to the dominant blend axis. With runValue 2, a full run sets
    /// the larger axis to 2.
    /// </summary>
    [Header("Blend Tree Values")]
    public float walkValue = 0.5f;
    public float runValue = 2.0f;
    public float crouchValue = 0.5f;

    /// <summary>
    /// Only layers in this mask count as ground for the ground raycast.
    /// </summary>
    [Header("Physics")]
    public LayerMask groundLayerMask;

    public string GetActionKeyText(string actionMapName, string actionName) {
        // An unknown map or action name leads to a null reference, because both lookups return
        // null when nothing matches.
        return inputAsset.FindActionMap(actionMapName).FindAction(actionName).GetBindingDisplayString();
    }

    /// <summary>
    /// Runs in the editor whenever values change. Speed settings that are unset are skipped.
    /// </summary>
    private void OnValidate() {
        walkSpeed?.CalculateMax();
        runSpeed?.CalculateMax();
        crouchSpeed?.CalculateMax();
    }
}
