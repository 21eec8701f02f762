/*
 * Runs the trash-can story beats from a single scene instance. When the trail quest finishes, it
 * waits seven seconds, plays the trash-can dialogue and then shows its description in the quest
 * panel. OnFinishPuzzle hides the letter panel and starts a coroutine. That coroutine chains two
 * dialogues with pauses, starts the screen fade, teleports the player to GameManager's part3Spawn
 * and activates Dopros if one exists.
 */
using System.Collections;
using UnityEngine.Localization;
using UnityEngine;
using UnityEngine.Playables;

public class TrashCan : MonoBehaviour
{
    public static TrashCan Instance { get; private set; }

    [Header("Диалоги")]
    public Dialogue trashCanDialogue;
    public Dialogue afterPuzzleDialogue;
    public Dialogue afterPuzzleDialogueOnFinishSledak;

    [Header("Локализация")]
    public LocalizedString uiDescription;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (Quest_Trail.Instance != null)
        {
            // With no Quest_Trail instance at Start, no listener is added and the trail chain
            // never starts here.
            Quest_Trail.Instance.OnFinishQuest.AddListener(OnFinishTrailQuest);
        }
    }

    private void OnDestroy()
    {
        if (Quest_Trail.Instance != null)
        {
            Quest_Trail.Instance.OnFinishQuest.RemoveListener(OnFinishTrailQuest);
        }
    }

    public void OnFinishTrailQuest()
    {
        // Removed after the first finish, so the dialogue chain starts only once even if the event
        // fires again.
        Quest_Trail.Instance.OnFinishQuest.RemoveListener(OnFinishTrailQuest);
        StartCoroutine(StartTrashCanDialogueRoutine());
    }

    private IEnumerator StartTrashCanDialogueRoutine()
    {
        yield return new WaitForSeconds(7f);
        trashCanDialogue.OnExit += FinishTrashCanDialogue;
        trashCanDialogue.Enter();
    }

    public void FinishTrashCanDialogue()
    {
        trashCanDialogue.OnExit -= FinishTrashCanDialogue;
        GameManager.Instance.player.questUI.Show(uiDescription);
    }

    
    public void OnFinishPuzzle()
    {
        GameManager.Instance.player.letterUI.Hide();
        StartCoroutine(PuzzleFinalChainRoutine());
    }

        #region Dopros
    private IEnumerator PuzzleFinalChainRoutine()
    {
        // Пауза 2 секунды перед первым диалогом
        yield return new WaitForSeconds(2f);

        // --- АВТО-ДИАЛОГ 1 ---
        bool isFirstDialogueDone = false;
        // Declared as null first so the lambda can refer to itself when it unsubscribes.
        System.Action handleFirstExit = null;
        handleFirstExit = () =>
        {
            afterPuzzleDialogue.OnExit -= handleFirstExit; // Безопасно отписываемся
            // The WaitUntil below checks this flag each frame and resumes once it is true.
            isFirstDialogueDone = true;
        };
        
        afterPuzzleDialogue.OnExit += handleFirstExit;
        afterPuzzleDialogue.Enter();

        // Поставить на паузу до конца первого диалога
        yield return new WaitUntil(() => isFirstDialogueDone);

        // Пауза 2 секунды между диалогами
        yield return new WaitForSeconds(2f);

        // --- АВТО-ДИАЛОГ 2 ---
        bool isSledakDialogueDone = false;
        System.Action handleSledakExit = null;
        handleSledakExit = () =>
        {
            afterPuzzleDialogueOnFinishSledak.OnExit -= handleSledakExit; // Безопасно отписываемся
            isSledakDialogueDone = true;
        };
        
        afterPuzzleDialogueOnFinishSledak.OnExit += handleSledakExit;
        afterPuzzleDialogueOnFinishSledak.Enter();

        // Поставить на паузу до конца второго диалога
        yield return new WaitUntil(() => isSledakDialogueDone);

        // Пауза 1 секунда после окончания второго диалога
        yield return new WaitForSeconds(1f);

        // --- ЭКРАННЫЕ ЭФФЕКТЫ (FADE) ---
        GameManager.Instance.player.fade.Show(3f);
        // Teleports two seconds after the fade starts.
        yield return new WaitForSeconds(2f);

        // --- ТЕЛЕПОРТАЦИЯ ---
        GameManager.Instance.player.Teleport(GameManager.Instance.part3Spawn);
        yield return new WaitForSeconds(1f);

        // --- ЗАПУСК ДОПРОСА ---
        if (Dopros.Instance != null)
        {
            Dopros.Instance.Activate();
        }
    }
    #endregion

}
