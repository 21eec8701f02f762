using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Items must be found in list order: each one is announced by a dialogue and only the current one
/// counts.
/// </summary>
public abstract class SearchQuestBehaviour : MonoBehaviour
{
    // Список предметов для поиска
    public List<QuestData> itemsToFind = new List<QuestData>();
    private SearchQuestUI questUI;
    private int currentIndex = 0;
    private int findedCount = 0;

    [Space]
    public Dialogue questDialogue;
    public float textSpeed;
    public float holdTime;
    public float fadeOutTime;

    [Space]
    public Dialogue startQuestDialogue;

    [Space]
    public UnityEvent OnFinishQuest;

    public UnityEvent OnStartQuest;

    private void Start()
    {
        questUI = GameManager.Instance.player.questUI;
    }

    public void StartQuest()
    {
        // Fired before the start dialogue, so items unlock while it is still playing.
        OnStartQuest?.Invoke(); 
        startQuestDialogue.OnExit += OnStartDialogueFinish;
        startQuestDialogue.Enter();
    }

    public void OnStartDialogueFinish()
    {
        startQuestDialogue.OnExit -= OnStartDialogueFinish;
        currentIndex = 0;
        findedCount = 0;

        ProcessQuest();
    }

    // обработать квест
    private void ProcessQuest()
    {
        questUI.Hide();

        // An empty list ends the quest right after the start dialogue.
        if (currentIndex >= itemsToFind.Count)
        {
            EndQuest();
            return;
        }

        // The shared questDialogue gets a single new line for each item, replacing whatever lines
        // it had.
        questDialogue.lines = new Dialogue.DialogueLine[]
        {
            new Dialogue.DialogueLine()
            {
                localizedText = itemsToFind[currentIndex].onStartFindDialogueText,
                textSpeed = textSpeed,
                holdTime = holdTime,
                fadeOutTime = fadeOutTime
            }
        };

        questDialogue.OnExit += OnQuestDialogueFinish;
        questDialogue.Enter();
    }

    // на конце диалога
    private void OnQuestDialogueFinish()
    {
        questDialogue.OnExit -= OnQuestDialogueFinish;

        questUI.Show(findedCount, itemsToFind.Count, itemsToFind[currentIndex].itemDescriptionForUI);
    }

    // Поиск объекта; true when the item counted
    public bool FindQuestItem(QuestData questData)
    {
        if (currentIndex >= itemsToFind.Count)
            return false;

        // A found item that is not the current one is ignored, and its object stays for its turn.
        if (itemsToFind[currentIndex] != questData)
            return false;

        findedCount++;
        currentIndex++;
        // Found while its announcement still plays: that dialogue's end no longer shows this item.
        questDialogue.OnExit -= OnQuestDialogueFinish;

        // Called by name, so renaming ProcessQuest breaks this silently; the half second lets the
        // pickup finish first.
        Invoke("ProcessQuest", 0.5f);
        return true;
    }

    // Окончание квеста
    private void EndQuest()
    {
        OnFinishQuest?.Invoke();
    }
}
