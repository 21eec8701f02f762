/*
 * Makes a rigidbody pickable. On grab and drop it passes the physics work to GrabPhysics and
 * raises editor events. On collisions it sends the body's speed to its own copy of the effects
 * data for particles and sound. Its prompt text falls back to the shared grab message when its own
 * message is empty.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(GrabPhysics))]
[DisallowMultipleComponent]
public class GrabbableObject : MonoBehaviour, IGrabbable
{
    [Header("General")]
    public bool canUse = true;
    public bool isHidden;
    public bool useVFX = true;
    
    [Header("UI")]
    public LocalizedString message;

    [Header("Effects")]
    public bool useSFX;
    public GrabbableEffectsData effectsData;

    [Space]
    public UnityEvent OnGrab;
    [Space]
    public UnityEvent OnDrop;
    
    private Rigidbody rigidbody;
    private GrabPhysics grabPhysics;

    private void Start() {
        rigidbody = GetComponent<Rigidbody>();
        grabPhysics = GetComponent<GrabPhysics>();

        // effectsData must be assigned, since it is used here unconditionally; a copy of the shared
        // asset keeps this object's source.
        effectsData = Instantiate(effectsData);
        effectsData.Initialize(transform);
    }

    public void Grab(Player player) {
        // Drop has no such check, so a held object can still be released after canUse turns false.
        if (!canUse) return;
        
        grabPhysics.Grab(rigidbody);
        OnGrab.Invoke();
    }

    public void Drop(Player player, DropPowerMode powerMode) {
        // The drop direction comes from the transform returned by the player's camera, so a throw
        // goes where the player looks.
        Transform origin = player.Camera.GetMouseLook();

        grabPhysics.Drop(origin, powerMode, rigidbody);
        OnDrop.Invoke();
    }

    private void OnCollisionEnter(Collision collision) {
        // This uses the body's own speed, not the relative speed of the collision.
        if (useVFX) effectsData.SpawnContactParticle(collision, rigidbody.linearVelocity.magnitude);
        if (useSFX) effectsData.PlayContactSFX(rigidbody.linearVelocity.magnitude);
    }

    public bool CanUse() { return canUse; }
    public bool IsHidden() { return isHidden; }

    public string GetMessage() {
        // The fallback needs GameManager.Instance and its gameData to exist.
        if (message.IsEmpty) return GameManager.Instance.gameData.grabMessage.GetLocalizedString();

        return message.GetLocalizedString();
    }

    /// <summary>
    /// Returns null until Start has run.
    /// </summary>
    public Rigidbody GetRigidbody() { return rigidbody; }
}
