/*
 * Keeps a quest item's interactable locked until UnlockItem, then hides the object when interacted
 * with. Subclasses override OnInteract to decide first whether base should hide it.
 */
using UnityEngine;

[RequireComponent(typeof(InteractableObject))]
public abstract class SearchQuestItemBehaviour : MonoBehaviour
{
    public QuestData data;

    private InteractableObject interactable;

    public virtual void Start()
    {
        interactable = GetComponent<InteractableObject>();

        interactable.OnInteraction.AddListener(OnInteract);
        interactable.canUse = false;
    }

    private void OnDisable()
    {
        interactable.OnInteraction.RemoveListener(OnInteract);
    }

    public virtual void OnInteract()
    {
        gameObject.SetActive(false);
    }

    public void UnlockItem()
    {
        interactable.canUse = true;
    }
}
