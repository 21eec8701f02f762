/*
 * Lets the player pick up a grabbable they aim at by connecting its rigidbody to this object's
 * Joint, then release it gently or throw it. Raycast callbacks update the HUD prompt and carry out
 * a latched grab, while input callbacks release a held object. Every grab, drop and miss clears
 * the latched input.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.InputSystem;

[RequireComponent(typeof(Joint))]
public class UseGrab : UseBehaviour
{
    /// <summary>
    /// These flags hold presses until a miss, a grab or a drop clears them.
    /// </summary>
    private bool inputGrab;
    private bool inputDrop;
    
    private Joint joint;

    private IGrabbable currentGrabbable;

    private const string actionMapName = "Player";
    private const string grabActionName = "Grab";
    private const string dropActionName = "Drop";

    public override void Start() {
        base.Start();
        joint = GetComponent<Joint>();
    }

    public void OnGrab(InputAction.CallbackContext context) {
        // Grab toggles. A press while holding drops gently; otherwise the press is latched while the
        // aim stays on a grabbable.
        if (context.started) inputGrab = true;

        if (inputGrab && currentGrabbable != null)
            Drop(DropPowerMode.Default);
    }

    public void OnDrop(InputAction.CallbackContext context) {
        if (context.started) inputDrop = true;
        // A throw press with nothing held stays latched, but Grab clears it, so it cannot throw
        // the next object picked up.
        if (inputDrop && currentGrabbable != null)
            Drop(DropPowerMode.Power);
    }

    public override void OnRaycastHit(RaycastHit hit) {
        if (hit.transform.TryGetComponent<IGrabbable>(out IGrabbable grabbable)) {
            // While something is held, aiming at any grabbable changes neither the prompt nor the
            // grab.
            if (currentGrabbable != null) return;

            string message = GetFormattedMessage(grabbable.GetMessage(), grabbable.CanUse(), actionMapName, grabActionName);
            if (!grabbable.IsHidden())
                useableHUD.Show(message);
            else
                useableHUD.Hide();

            // A press made earlier still counts while the aim stays on grabbables.
            if (inputGrab)
                Grab(grabbable);
        }
        else
            // A collider that is not grabbable counts as a miss.
            OnRaycastMiss();
    }

    public override void OnRaycastMiss() {
        inputGrab = false;
        inputDrop = false;
        useableHUD.Hide();
    }

    private void Grab(IGrabbable grabbableObject) {
        // A refused grab leaves inputGrab set, so the press keeps retrying while the aim stays on
        // that object.
        if (!grabbableObject.CanUse()) return;
        
        currentGrabbable = grabbableObject;
        currentGrabbable.Grab(player);
        // While connectedBody is set, the joint ties the held body to this object; Drop clears it
        // to free the body.
        joint.connectedBody = grabbableObject.GetRigidbody();
        
        inputGrab = false;
        inputDrop = false;
    }

    private void Drop(DropPowerMode powerMode) {        
        // Callers check currentGrabbable first, because this line dereferences it.
        currentGrabbable.Drop(player, powerMode);
        currentGrabbable = null;
        joint.connectedBody = null;
        
        inputGrab = false;
        inputDrop = false;
    }
}
