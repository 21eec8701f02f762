/*
 * Drives first-person look, eye height, head bob and sprint FOV, all applied in LateUpdate after
 * movement has updated. Look input from OnLook becomes yaw on the body and clamped pitch on the
 * head; a LookToTarget coroutine can take over both, and manual look is skipped while it runs. Eye
 * height eases between standing and crouching values, head bob adds a speed-scaled sine offset,
 * and ApplyHeadPosition writes their sum to the head every frame. Movement state comes from
 * player.Movement and tuning from playerData, which SetPlayer must assign before Start runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerCamera : PlayerModuleBehaviour
{
    [Header("References")]
    [Tooltip("Yaw pivot - usually the player root that turns left/right.")]
    [SerializeField] private Transform playerTransform;

    [Tooltip("Pitch pivot and eye anchor - the camera holder.")]
    [SerializeField] private Transform headTransform;

    [Tooltip("Camera used for the FOV kick. Auto-resolved from the head if left empty.")]
    [SerializeField] private Camera cam;

    [Header("Look To Target")]
    [Tooltip("Smoothing time for LookToTarget - lower is snappier.")]
    [SerializeField] private float lookToTargetSmoothTime = 0.35f;

    /// <summary>
    /// Last value read in OnLook, reused every frame until the next callback replaces it.
    /// </summary>
    private Vector2 lookInput;
    private float sensitivity;
    /// <summary>
    /// Accumulated head pitch in degrees, kept within ±verticalLimit; LookToTargetRoutine writes it
    /// too, so manual look resumes from wherever the routine left the head.
    /// </summary>
    private float pitch;
    /// <summary>
    /// Last smoothed yaw and pitch deltas, fed back into SmoothDamp as the next frame's start;
    /// yawVelocity and pitchVelocity hold its velocity state.
    /// </summary>
    private float smoothYaw;
    private float smoothPitch;
    private float yawVelocity;
    private float pitchVelocity;

    private float standEyeHeight;
    private float crouchEyeHeight;
    private float currentEyeHeight;

    private Vector3 headBasePosition;
    /// <summary>
    /// Sine phase for head bob, reset to zero when the player stops so each bob starts at zero
    /// offset.
    /// </summary>
    private float bobTimer;
    private float currentBob;
    private float baseFov;

    /// <summary>
    /// Non-null only while a look-to-target coroutine runs; UpdateLook checks it to hand rotation
    /// to the routine.
    /// </summary>
    private IEnumerator lookToTargetRoutine;

    private void Start()
    {
        if (cam == null && headTransform != null)
            cam = headTransform.GetComponentInChildren<Camera>();

        // The head's starting local y becomes the standing eye height, so where the head is placed
        // in the scene sets it.
        headBasePosition = headTransform.localPosition;
        standEyeHeight = headBasePosition.y;

        // Crouching translates the whole capsule down by (standHeight - crouchHeight)
        // while the head never moves on its own. headPositionRatio says how much of
        // that translation the camera should absorb.
        crouchEyeHeight = standEyeHeight -
                          (playerData.standHeight - playerData.crouchHeight) * playerData.headPositionRatio;
        // Worked crouch example: head at 1.6, heights 2 and 1, ratio 0.5 gives 1.6 − 1 × 0.5 =
        // 1.1; the camera starts at standing height.
        currentEyeHeight = standEyeHeight;

        if (cam != null)
            baseFov = cam.fieldOfView;

        // Sensitivity stays at its default of zero until this runs, so look input has no effect
        // before Start.
        UpdateSettings();
    }

    public void OnLook(InputAction.CallbackContext context)
    {
        lookInput = context.ReadValue<Vector2>();
    }

    /// <summary>
    /// Runs after every Update, so it sees this frame's movement state; eye height and bob are both
    /// computed before ApplyHeadPosition writes their sum.
    /// </summary>
    private void LateUpdate()
    {
        UpdateLook();
        UpdateEyeHeight();
        UpdateHeadBob();
        ApplyHeadPosition();
        UpdateFov();
    }

    private void UpdateLook()
    {
        // While the routine runs it owns both rotations, so manual input is ignored rather than
        // fighting it.
        if (lookToTargetRoutine != null)
            return;

        // Input is used as a per-frame angle in degrees, scaled by stored sensitivity and
        // playerData's scale, not by frame time.
        float yawInput = lookInput.x * sensitivity * playerData.lookSensitivityScale;
        float pitchInput = lookInput.y * sensitivity * playerData.lookSensitivityScale;

        float yaw = yawInput;
        float pitchDelta = pitchInput;
        // Smoothing eases the per-frame deltas, not the angles, toward the raw input, so turning
        // trails off over lookSmoothTime after input stops.
        if (playerData.lookSmoothing)
        {
            yaw = Mathf.SmoothDamp(smoothYaw, yawInput, ref yawVelocity, playerData.lookSmoothTime);
            pitchDelta = Mathf.SmoothDamp(smoothPitch, pitchInput, ref pitchVelocity, playerData.lookSmoothTime);
            smoothYaw = yaw;
            smoothPitch = pitchDelta;
        }

        // Subtracted because a positive Euler x tilts the head down: pushing look input up lowers
        // pitch and raises the view.
        pitch -= pitchDelta;
        pitch = Mathf.Clamp(pitch, -playerData.verticalLimit, playerData.verticalLimit);

        headTransform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
        // Yaw turns the body and pitch only the head, so the body never tilts.
        playerTransform.Rotate(Vector3.up * yaw);
    }

    private void UpdateEyeHeight()
    {
        // Uses the same heightChangeSpeed as the capsule resize in PlayerMovement; e.g. going from
        // 1.6 to 1.1 at speed 4 takes 0.125 s.
        float target = player.Movement.IsCrouching() ? crouchEyeHeight : standEyeHeight;
        currentEyeHeight = Mathf.MoveTowards(currentEyeHeight, target, playerData.heightChangeSpeed * Time.deltaTime);
    }

    private void UpdateHeadBob()
    {
        if (!playerData.headBob)
        {
            // With bob off, any leftover offset eases back to zero instead of snapping.
            currentBob = Mathf.Lerp(currentBob, 0f, playerData.headBobSmoothing * Time.deltaTime);
            return;
        }

        float speed = player.Movement.GetCurrentSpeed();
        // Max speed is floored at 0.01 so the division never divides by zero; speed 3 of max 6
        // gives a factor of 0.5, and in the air the factor is 0.
        float maxSpeed = Mathf.Max(player.Movement.GetCurrentMaxSpeed(), 0.01f);
        float speedFactor = player.Movement.IsGrounded() ? Mathf.Clamp01(speed / maxSpeed) : 0f;

        float target = 0f;
        if (speedFactor > 0.01f)
        {
            // Crouch takes priority over run; the multiplier scales both how fast the phase
            // advances and how high the bob goes.
            float rateMultiplier = player.Movement.IsCrouching()
                ? playerData.headBobCrouchMultiplier
                : player.Movement.IsRunning()
                    ? playerData.headBobRunMultiplier
                    : 1f;

            bobTimer += Time.deltaTime * playerData.headBobFrequency * rateMultiplier;
            target = Mathf.Sin(bobTimer) * playerData.headBobAmplitude * rateMultiplier * speedFactor;
        }
        else
        {
            // Standing still resets the phase so the next bob starts from sin(0) = 0.
            bobTimer = 0f;
        }

        // Lerp by smoothing × frame time eases toward the target rather than jumping to it.
        currentBob = Mathf.Lerp(currentBob, target, playerData.headBobSmoothing * Time.deltaTime);
    }

    private void ApplyHeadPosition()
    {
        // x and z keep the head's starting position; only y changes.
        Vector3 pos = headBasePosition;
        pos.y = currentEyeHeight + currentBob;
        headTransform.localPosition = pos;
    }

    private void UpdateFov()
    {
        if (cam == null)
            return;

        // Requires real movement above the dead zone, so holding run while standing still or
        // crouching doesn't widen the view.
        bool sprinting = player.Movement.IsRunning() && !player.Movement.IsCrouching() &&
                         player.Movement.GetCurrentSpeed() > playerData.inputDeadZone;

        float target = sprinting ? baseFov + playerData.sprintFovOffset : baseFov;
        // Eases toward the target each frame, so the kick ramps in and back out.
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, target, playerData.fovChangeSpeed * Time.deltaTime);
    }

    public void LookToTarget(Transform target)
    {
        // Cancels any earlier routine so only one drives the view; a null target just cancels.
        StopLookToTarget();

        if (target != null)
        {
            // Stored before it starts, so a routine that ends before its first yield leaves it cleared.
            lookToTargetRoutine = LookToTargetRoutine(target);
            StartCoroutine(lookToTargetRoutine);
        }
    }

    public void StopLookToTarget()
    {
        if (lookToTargetRoutine == null)
            return;

        StopCoroutine(lookToTargetRoutine);
        // Clearing the field lets UpdateLook take input again on the next frame.
        lookToTargetRoutine = null;
    }

    private IEnumerator LookToTargetRoutine(Transform target)
    {
        // SmoothDamp velocity state, local so each new target starts from rest.
        float yawSpeed = 0f;
        float pitchSpeed = 0f;

        // Also ends if the target object is destroyed, since Unity compares destroyed objects
        // equal to null.
        while (target != null)
        {
            // Direction is measured from the head, not the body, so pitch matches what the camera
            // sees.
            Vector3 aimPoint = GetAimPoint(target);
            Vector3 direction = aimPoint - headTransform.position;
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);

            if (flat.sqrMagnitude < 0.0001f)
                break; // target is directly above/below - nothing meaningful to turn toward

            float desiredYaw = Quaternion.LookRotation(flat).eulerAngles.y;
            // Negated because a positive Euler x pitches down: a target 1 up and 1 across gives
            // atan2 of 45°, so pitch −45, then clamped to the limit.
            float desiredPitch = Mathf.Clamp(
                -Mathf.Atan2(direction.y, flat.magnitude) * Mathf.Rad2Deg,
                -playerData.verticalLimit,
                playerData.verticalLimit);

            // SmoothDampAngle takes the short way across the 0/360 wrap; writing the shared pitch
            // field lets manual look continue from here.
            float newYaw = Mathf.SmoothDampAngle(playerTransform.eulerAngles.y, desiredYaw, ref yawSpeed, lookToTargetSmoothTime);
            pitch = Mathf.SmoothDamp(pitch, desiredPitch, ref pitchSpeed, lookToTargetSmoothTime);

            Vector3 euler = playerTransform.eulerAngles;
            euler.y = newYaw;
            playerTransform.eulerAngles = euler;

            headTransform.localRotation = Quaternion.Euler(pitch, 0f, 0f);

            // Stops once both angles are within 0.1°, with DeltaAngle treating 359.95 and 0 as
            // close.
            if (Mathf.Abs(Mathf.DeltaAngle(newYaw, desiredYaw)) < 0.1f && Mathf.Abs(pitch - desiredPitch) < 0.1f)
                break;

            yield return null;
        }

        // Reached by both breaks and by a destroyed target, returning control to UpdateLook;
        // StopLookToTarget clears the field when the routine is stopped instead.
        lookToTargetRoutine = null;
    }

    // Stops the camera from fixating on an object's pivot (often at its feet).
    private static Vector3 GetAimPoint(Transform target)
    {
        // Searches the target and its children: first renderer's bounds center, else first
        // collider's, else the pivot.
        Renderer renderer = target.GetComponentInChildren<Renderer>();
        if (renderer != null)
            return renderer.bounds.center;

        Collider collider = target.GetComponentInChildren<Collider>();
        if (collider != null)
            return collider.bounds.center;

        return target.position;
    }

    public Transform GetMouseLook() => headTransform;

    public void UpdateSettings()
    {
        // Same key and default SettingsUI uses; it saves the slider value before asking the player
        // to update settings.
        sensitivity = PlayerPrefs.GetFloat("sensetivity", GameManager.Instance.gameData.sensetivityDefaultValue);
    }
}
