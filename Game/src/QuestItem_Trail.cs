using UnityEngine;

/// <summary>
/// Trail quest item: interactable only after Quest_Trail starts; reports its data and hides when it counted.
/// </summary>
public class QuestItem_Trail : SearchQuestItemBehaviour
{
    public override void Start()
    {
        base.Start();
        Quest_Trail.Instance.OnStartQuest.AddListener(UnlockItem);
    }

    public override void OnInteract()
    {
        // Reported before base.OnInteract deactivates the object; an item out of turn stays.
        if (Quest_Trail.Instance.FindQuestItem(this.data))
            base.OnInteract();
    }
}
