/*
 * Makes the trash-can object usable only after the trail quest finishes. Using it hides the quest
 * panel, opens the letter panel, turns off player input and frees the cursor.
 */
using UnityEngine;
using UnityEngine.Playables;

[RequireComponent(typeof(InteractableObject))]
public class TrashCan_Item : MonoBehaviour
{
    private InteractableObject interactable;

    private void Start()
    {
        interactable = GetComponent<InteractableObject>();

        interactable.OnInteraction.AddListener(OnInteract);
        interactable.canUse = false;
        Quest_Trail.Instance.OnFinishQuest.AddListener(OnFinishTrailQuest);
    }
    public void OnFinishTrailQuest()
    {
        // Each finish event unlocks it, and nothing here locks it again.
        interactable.canUse = true;
    }

    private void OnEnable()
    {
        // Start adds the listener the first time; this adds it back after a disable.
        if (interactable != null) interactable.OnInteraction.AddListener(OnInteract);
    }

    private void OnDisable()
    {
        // Paired with OnEnable. On the first enable, OnEnable runs before Start while interactable
        // is still null, so only Start adds the listener then.
        interactable.OnInteraction.RemoveListener(OnInteract);
    }

    private void OnDestroy()
    {
        if (Quest_Trail.Instance != null) Quest_Trail.Instance.OnFinishQuest.RemoveListener(OnFinishTrailQuest);
    }

    public virtual void OnInteract()
    {
        GameManager.Instance.player.questUI.Hide();
        GameManager.Instance.player.letterUI.Show();
        GameManager.Instance.player.DisableInput();
        // The cursor is shown and unlocked so the letter panel can be used with the mouse while
        // input is off.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    
    }
}
