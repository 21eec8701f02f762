using UnityEngine;

/// <summary>
/// Proof quest item: interactable only after Quest_Proof starts; reports its data and hides when it counted.
/// </summary>
public class QuestItem_Proof : SearchQuestItemBehaviour
{
    public override void Start()
    {
        base.Start();
        Quest_Proof.Instance.OnStartQuest.AddListener(UnlockItem);
    }

    public override void OnInteract()
    {
        // Reported before base.OnInteract deactivates the object; an item out of turn stays.
        if (Quest_Proof.Instance.FindQuestItem(this.data))
            base.OnInteract();
    }
}
