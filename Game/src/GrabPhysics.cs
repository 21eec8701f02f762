/*
 * Switches a rigidbody between a held state and a released state. Holding turns gravity off and
 * clears all motion. Releasing pushes the body along the origin's forward direction, and the power
 * mode chooses between a gentle continuous force and an impulse throw with extra lift.
 */
using UnityEngine;

public class GrabPhysics : MonoBehaviour
{
    [Header("General")]
    public CollisionDetectionMode grabCollisionMode = CollisionDetectionMode.ContinuousSpeculative;
    public CollisionDetectionMode dropCollisionMode = CollisionDetectionMode.ContinuousSpeculative;
    
    [Header("Power")]
    public float throwPower = 10;
    public float upwardPower = 3;
    /// <summary>
    /// Left unset, putPower is zero, so a gentle drop adds no force and the body just falls.
    /// </summary>
    public float putPower;
    
    public void Grab(Rigidbody rigidbody) {
        rigidbody.useGravity = false;
        rigidbody.linearVelocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.collisionDetectionMode = grabCollisionMode;
    }

    public void Drop(Transform origin, DropPowerMode powerMode, Rigidbody rigidbody) {
        rigidbody.useGravity = true;
        rigidbody.collisionDetectionMode = dropCollisionMode;

        Vector3 direction = origin.forward;
        Vector3 force = CalculateForce(direction, powerMode);
        ForceMode forceMode = CalculateForceMode(powerMode);

        rigidbody.AddForce(force, forceMode);
    }

    private ForceMode CalculateForceMode(DropPowerMode powerMode) {
        ForceMode mode = ForceMode.Force;
        // Force is applied as continuous force over one physics step and scaled by mass, while
        // Impulse is an instant change in momentum.
        if (powerMode == DropPowerMode.Power) mode = ForceMode.Impulse;

        return mode;
    }

    private Vector3 CalculateForce(Vector3 direction, DropPowerMode powerMode) {
        Vector3 force = direction * putPower;

        // With the defaults and a forward of (0, 0, 1), a throw gives (0, 3, 10).
        if (powerMode == DropPowerMode.Power) 
            force = direction * throwPower + Vector3.up * upwardPower;

        return force;
    }
}
