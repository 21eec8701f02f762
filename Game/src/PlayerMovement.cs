using UnityEngine;
using UnityEngine.InputSystem;

// CharacterController based locomotion: speed-state machine (walk/run/crouch), jump,
// gravity and a simple grounded guard. Input is read through the Input System's
// callback context API, wired as UnityEvents on the PlayerInput component.
[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : PlayerModuleBehaviour
{
    private CharacterController controller;

    private bool isGrounded;
    private float groundDebounceTimer;
    private Vector2 moveInput;
    private Vector3 currentMovement;
    private MovementSpeed currentSpeed;
    private Vector3 targetVelocity;
    private float verticalVelocity;
    private bool runInput;
    private bool isRunning;
    private bool crouchInput;
    private bool isCrouching;
    private bool isFalling;
    private bool isJumping;
    private float jumpCooldownTimer;
    private float targetHeight;

    private void Start()
    {
        controller = GetComponent<CharacterController>();

        targetHeight = playerData.standHeight;
        SetHeightImmediate(playerData.standHeight);
        UpdateSpeed();
    }

    public void OnMove(InputAction.CallbackContext context)
    {
        // Raw input only - direction is resolved against the player's facing in
        // ApplyMovement, so WASD stays relative to where the player is looking.
        moveInput = context.ReadValue<Vector2>();
    }

    public void OnRun(InputAction.CallbackContext context)
    {
        // Covers both the performed and canceled phases (hold Shift / release Shift).
        runInput = !context.canceled;
        isRunning = runInput;
    }

    public void OnCrouch(InputAction.CallbackContext context)
    {
        crouchInput = !context.canceled;

        // Only drop into/pop out of crouch on the ground.
        if (!isGrounded)
            return;

        if (crouchInput)
            Crouch();
        else
            StandUp();
    }

    public bool CanStandUp()
    {
        if (!isCrouching)
            return true;

        float headroom = playerData.standHeight - playerData.crouchHeight;
        Vector3 groundCenter = transform.position + controller.center + new Vector3(0, controller.height * 0.5f, 0);

        bool blocked = Physics.Raycast(groundCenter, Vector3.up, headroom,
            playerData.groundLayerMask);

        Debug.DrawRay(groundCenter, Vector3.up * headroom, blocked ? Color.red : Color.green);

        return !blocked;
    }

    public void StandUp()
    {
        if (CanStandUp())
        {
            isCrouching = false;
            crouchInput = false;
            targetHeight = playerData.standHeight;
        }
    }

    public void Crouch()
    {
        isCrouching = true;
        targetHeight = playerData.crouchHeight;
    }

    private void UpdateCrouching()
    {
        if (isCrouching && CanStandUp() && !crouchInput)
            StandUp();
    }

    private void UpdateHeight()
    {
        if (Mathf.Approximately(controller.height, targetHeight))
            return;

        float newHeight = Mathf.MoveTowards(
            controller.height,
            targetHeight,
            playerData.heightChangeSpeed * Time.deltaTime);

        SetHeightImmediate(newHeight);
    }
    
    private void SetHeightImmediate(float height)
    {
        controller.height = height;
        controller.center = new Vector3(0, height * 0.5f, 0);
    }

    public void OnJump(InputAction.CallbackContext context)
    {
        if (!context.started)
            return;

        if (CanJump())
        {
            verticalVelocity = Mathf.Sqrt(2f * Mathf.Abs(playerData.gravity) * playerData.jumpHeight);
            isJumping = true;
            isFalling = false;
            jumpCooldownTimer = playerData.jumpCooldown;

            isGrounded = false;
            groundDebounceTimer = 0f;
        }
    }

    private bool CanJump()
    {
        if (isFalling || isJumping)
            return false;

        if (!isGrounded)
            return false;

        if (jumpCooldownTimer > 0f)
            return false;

        if (isCrouching)
            return false;

        return true;
    }

    private void UpdateJumping()
    {
        if (isGrounded && verticalVelocity < 0f)
        {
            isJumping = false;
            verticalVelocity = 0f;
        }

        if (jumpCooldownTimer > 0f)
            jumpCooldownTimer -= Time.deltaTime;
    }

    private void UpdateFalling()
    {
        bool fallingFromStep =
            !isGrounded && verticalVelocity < -playerData.inputDeadZone;

        if (fallingFromStep)
        {
            if (!isFalling)
            {
                isFalling = true;
            }

            return;
        }

        if (isGrounded || verticalVelocity >= 0f)
        {
            isFalling = false;
        }
    }

    private void Update()
    {
        UpdateSpeed();
        UpdateFalling();
        ApplyGravity();
        ApplyMovement();

        Vector3 velocity = currentMovement;
        velocity.y = verticalVelocity;

        CollisionFlags collisionFlags = controller.Move(velocity * Time.deltaTime);
        
        bool rawGrounded = (collisionFlags & CollisionFlags.Below) != 0;
        UpdateGroundState(rawGrounded);

        CeillingCheck();
        UpdateJumping();
        UpdateCrouching();
        UpdateHeight();
    }

    private void UpdateGroundState(bool rawGrounded)
    {
        if (rawGrounded)
        {
            groundDebounceTimer = playerData.groundDebounceTime;
            isGrounded = true;
            return;
        }

        if (groundDebounceTimer > 0f)
        {
            groundDebounceTimer -= Time.deltaTime;
            isGrounded = groundDebounceTimer > 0f;
            return;
        }

        isGrounded = false;
    }

    private void CeillingCheck()
    {
        bool hitCeiling = (controller.collisionFlags & CollisionFlags.Above) != 0;

        if (hitCeiling && verticalVelocity > 0f)
        {
            verticalVelocity = -2f;
            isJumping = false;
            isFalling = true;
        }
    }

    private void ApplyMovement()
    {
        Vector3 forward = transform.forward;
        Vector3 right = transform.right;

        Vector3 worldMoveDir = (right * moveInput.x + forward * moveInput.y).normalized;
        targetVelocity = CalculateTargetVelocity(worldMoveDir);

        if (!isGrounded && playerData.airControl)
        {
            ApplyAirMovement();
        }
        // Airborne without air control, the movement keeps its take-off value.
        else if (isGrounded)
        {
            ApplyGroundMovement();
        }

        currentMovement.y = 0;
    }

    private void ApplyGroundMovement()
    {
        float acceleration = CalculateAcceleration();
        float deceleration = CalculateDeceleration();
        bool hasInput = targetVelocity.magnitude > playerData.inputDeadZone || moveInput.magnitude > playerData.inputDeadZone;
        
        if (hasInput)
        {
            currentMovement = Vector3.MoveTowards(
                currentMovement,
                targetVelocity,
                acceleration * Time.deltaTime);
            return;
        }

        currentMovement = Vector3.MoveTowards(
            currentMovement,
            Vector3.zero,
            deceleration * Time.deltaTime);
    }

    private void ApplyAirMovement()
    {
        Vector3 airTarget = targetVelocity * playerData.airControlFactor;
        float airAccel = CalculateAcceleration() * playerData.airControlFactor;

        currentMovement.x = Mathf.MoveTowards(currentMovement.x, airTarget.x, airAccel * Time.deltaTime);
        currentMovement.z = Mathf.MoveTowards(currentMovement.z, airTarget.z, airAccel * Time.deltaTime);
    }

    private Vector3 CalculateTargetVelocity(Vector3 worldDirection)
    {
        // Strafe/back/forward are relative to the player's facing - converting the
        // world direction into local space gives WASD a stable meaning regardless of
        // which way the player is looking.
        Vector3 localDir = transform.InverseTransformDirection(worldDirection);

        float sidewaysSpeed = 0f; // X
        float forwardSpeed = 0f;  // Z

        if (localDir.z > playerData.inputDeadZone)
            forwardSpeed = localDir.z * currentSpeed.ForwardSpeed;
        else if (localDir.z < -playerData.inputDeadZone)
            forwardSpeed = localDir.z * currentSpeed.BackwardsSpeed;


        if (Mathf.Abs(localDir.x) > playerData.inputDeadZone)
            sidewaysSpeed = localDir.x * currentSpeed.SidewaysSpeed;

        return transform.TransformDirection(new Vector3(sidewaysSpeed, 0f, forwardSpeed));
    }

    private void ApplyGravity()
    {
        if (!isGrounded)
        {
            verticalVelocity += playerData.gravity * Time.deltaTime;
            verticalVelocity = Mathf.Max(verticalVelocity, playerData.maxFallSpeed);
        }
        else
        {
            verticalVelocity = -playerData.groundStick;
        }
    }

    private void UpdateSpeed()
    {
        if (isCrouching)
            currentSpeed = playerData.crouchSpeed;
        else if (runInput && moveInput.magnitude > playerData.inputDeadZone)
            currentSpeed = playerData.runSpeed;
        else
            currentSpeed = playerData.walkSpeed;

        currentSpeed.CalculateMax();
    }

    private float CalculateAcceleration()
    {
        if (isCrouching)
            return playerData.crouchAcceleration;

        if (!runInput)
            return playerData.walkAcceleration;

        return playerData.runAcceleration;
    }

    private float CalculateDeceleration()
    {
        if (isCrouching)
            return playerData.crouchingDeceleration;

        return playerData.standingDeceleration;
    }

    public float GetCurrentSpeed() => currentMovement.magnitude;

    // Horizontal movement projected into the player's local frame (x = sideways, y = forward).
    public Vector2 GetHorizontalVelocity()
    {
        Vector3 localVel = transform.InverseTransformDirection(currentMovement);
        return new Vector2(localVel.x, localVel.z);
    }

    public float GetCurrentMaxSpeed()
    {
        if (currentSpeed.Max == 0f)
            currentSpeed.CalculateMax();

        return currentSpeed.Max;
    }

    public bool IsGrounded() => isGrounded;
    public bool IsJumping() => isJumping;
    public bool IsFalling() => isFalling;
    public bool IsCrouching() => isCrouching;
    public bool IsRunning() => isRunning;
    
    public string GetState()
    {
        if (isFalling)
            return "Falling";

        if (isJumping)
            return "Jumping";
        
        if (isCrouching)
            return "Crouching";

        bool isMoving = false;

        if (playerData != null)
            isMoving = moveInput.magnitude > playerData.inputDeadZone;

        if (isMoving)
        {
            if (!isRunning)
                return "Walking";

            return "Running";
        }

        return "Standing";
    }

    private void OnDrawGizmos()
    {
        controller = GetComponent<CharacterController>();
        if (controller == null || currentSpeed == null)
            return;

        GameTools.GizmoDrawController(controller);
        DrawState(controller);
    }

    private void DrawState(CharacterController controller)
    {
        GUIStyle style = new GUIStyle();
        style.normal.textColor = Color.white;
        style.alignment = TextAnchor.MiddleCenter;
        style.fontSize = 36;

        string text =
            $"State: {GetState()}\n" +
            $"Speed: {currentSpeed.Max:F1}\n" +
            $"IsGrounded: {isGrounded:F1}\n"+
            $"Debounce: {groundDebounceTimer:F2}\n" +
            $"Vertical: {verticalVelocity:F1}";
        
#if UNITY_EDITOR
        GameTools.GizmoDrawText(
            GameTools.GetTopPoint(controller) + new Vector3(0f, 0.3f, 0f),
            text,
            style
        );
#endif
    }
}
