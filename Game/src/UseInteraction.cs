/*
 * Handles the interact key. A press is latched, then used up when the aim ray hits a collider with
 * a useable component, which is used by the player. Meanwhile the HUD shows that useable's
 * formatted prompt unless it is hidden.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Localization;
using UnityEngine.InputSystem;

public class UseInteraction : UseBehaviour
{
    private bool input;

    private const string actionMapName = "Player";
    private const string actionName = "Interact";

    public void OnInteraction(InputAction.CallbackContext context) {
        if (context.started) input = true;
    }

    public override void OnRaycastHit(RaycastHit hit) {
        // This looks on the hit collider's own object, while UseGrab looks on hit.transform, which
        // is the rigidbody's object when the collider belongs to one.
        if (hit.collider.TryGetComponent<IUseable>(out IUseable useable)) {
            string message = GetFormattedMessage(useable.GetMessage(), useable.CanUse(), actionMapName, actionName);
            // A hidden useable shows no prompt but still reacts to a press.
            if (!useable.IsHidden()) 
                useableHUD.Show(message);
            else
                useableHUD.Hide();

            if (input) {
                // The flag is cleared before Use, so one press triggers exactly one use.
                input = false;
                useable.Use(player);
            }
        }
        else
            // A collider without a useable counts as a miss, so a press aimed at it is discarded.
            OnRaycastMiss();
    }

    public override void OnRaycastMiss() {
        input = false;
        useableHUD.Hide();
    }
}
