/*
 * Updates the Animator every frame from the movement module. Horizontal velocity is turned into
 * blend-tree values scaled for walk, run or crouch, then smoothed per axis. Bool and float
 * parameters are set through name hashes, which Start computes before the first Update reads them.
 */
using UnityEngine;

public class PlayerAnimation : PlayerModuleBehaviour {
    public Animator animator;

    private int isMovingHash;

    private int movingVelocityXHash;
    private int movingVelocityZHash;

    private int isFallingHash;
    private int isGroundedHash;
    private int isJumpingHash;

    private int isCrouchingHash;

    private float currentVelocityX;
    private float currentVelocityZ;

    private float velocityXSmoothVelocity;
    private float velocityZSmoothVelocity;

    private bool isMoving;

    private void Start() {
        CalculateHash();
    }

    private void Update() {
        float currentSpeed = player.Movement.GetCurrentSpeed();
        // Below the dead zone the animator sees no movement.
        isMoving = currentSpeed >= playerData.animationDeadZone;

        Vector2 animationVelocity = GetAnimationVelocity();

        // SmoothDamp keeps each axis's rate of change in the ref fields, so the value eases toward
        // its target over roughly animationSmoothTime seconds instead of jumping.
        currentVelocityX = Mathf.SmoothDamp(currentVelocityX, animationVelocity.x, ref velocityXSmoothVelocity, playerData.animationSmoothTime);
        currentVelocityZ = Mathf.SmoothDamp(currentVelocityZ, animationVelocity.y, ref velocityZSmoothVelocity, playerData.animationSmoothTime);

        SetParamToAnimator();
    }

    private void SetParamToAnimator() {
        animator.SetBool(isMovingHash, isMoving);

        animator.SetFloat(movingVelocityXHash, currentVelocityX);
        animator.SetFloat(movingVelocityZHash, currentVelocityZ);

        // Grounded comes from the player's raycast, while falling and jumping come from the
        // movement module.
        bool isGrounded = player.GetGroundInfo(out RaycastHit info);

        animator.SetBool(isFallingHash, player.Movement.IsFalling());
        animator.SetBool(isGroundedHash, isGrounded);
        animator.SetBool(isJumpingHash, player.Movement.IsJumping());
        
        animator.SetBool(isCrouchingHash, player.Movement.IsCrouching());
    }

    public Vector2 GetAnimationVelocity() {
        Vector2 velocity = player.Movement.GetHorizontalVelocity();
        // Crouching takes priority over running, and running takes priority over walking.
        float value = player.Movement.IsCrouching() ? playerData.crouchValue : player.Movement.IsRunning() ? playerData.runValue : playerData.walkValue;

        // Comparing squared lengths avoids a square root, and it also keeps maxAxisValue above
        // zero for the division below.
        if (velocity.sqrMagnitude > playerData.animationDeadZone * playerData.animationDeadZone) {
            float maxAxisValue = Mathf.Max(Mathf.Abs(velocity.x), Mathf.Abs(velocity.y));
            // Dividing by the larger axis makes that axis 1, so diagonal movement still reaches
            // the full value. For example, (3, 4) with runValue 2 gives (1.5, 2).
            return velocity / maxAxisValue * value;
        }

        return Vector2.zero;
    }


    private void CalculateHash() {
        // These strings must match the parameter names in the Animator controller.
        isMovingHash = Animator.StringToHash("isMoving");

        movingVelocityXHash = Animator.StringToHash("velocityX");
        movingVelocityZHash = Animator.StringToHash("velocityZ");
        
        isFallingHash = Animator.StringToHash("isFalling");
        isGroundedHash = Animator.StringToHash("isGrounded");
        isJumpingHash = Animator.StringToHash("isJumping");

        isCrouchingHash = Animator.StringToHash("isCrouching");
    }

    private void OnDrawGizmos() {
        GUIStyle style = new GUIStyle();
        style.normal.textColor = Color.white;
        style.alignment = TextAnchor.MiddleCenter;
        style.fontSize = 36;

        string debugText = $"Anim Speed X: {currentVelocityX:F1}\n" +
                           $"Anim Speed Z: {currentVelocityZ:F1}\n";

    }
}
