/*
 * Plays a timed sequence of localized lines through the shared DialogueUI singleton, so every
 * dialogue writes into the same text component and canvas group. Enter fades that canvas in and
 * only then starts the typing coroutine. The coroutine reveals each line character by character,
 * holds it, fades the text out and finally calls Exit. Exit fades the canvas out, deactivates it,
 * then raises OnExit before the OnDialogueFinish UnityEvent.
 */
using UnityEngine;
using UnityEngine.Localization;
using TMPro;
using System.Collections;
using DG.Tweening;

public class Dialogue : MonoBehaviour
{
    [System.Serializable]
    public struct DialogueLine
    {
        public LocalizedString localizedText;

        /// <summary>
        /// This is the total time to type the whole line, split evenly across its characters, not a
        /// per-character delay.
        /// </summary>
        public float textSpeed; // Например 1-2 сек на всю строку

        public float holdTime;

        public float fadeOutTime;
    }

    [Header("Настройки диалога")]
    public DialogueLine[] lines;

    public UnityEngine.Events.UnityEvent OnDialogueFinish;

    public float canvasFadeTime = 0.5f;

    private Coroutine dialogueCoroutine;

    /// <summary>
    /// Raised from Exit's fade callback. Dopros detaches its handler inside that handler, so each
    /// Enter needs a fresh subscription.
    /// </summary>
    public event System.Action OnExit;

    [Header("На кого смотреть")]
    public Transform lookTarget;

    private void Start()
    {
        DialogueUI.Instance.canvasGroup.alpha = 0;
    }

    public void Enter()
    {
        Debug.Log("Диалог начался!");
        DialogueUI.Instance.textComponent.text = string.Empty;

        // Обнуляем видимость
        DialogueUI.Instance.canvasGroup.alpha = 0;
        DialogueUI.Instance.canvasGroup.gameObject.SetActive(true);

        DialogueUI.Instance.canvasGroup.DOFade(1, canvasFadeTime).OnComplete(
            () =>
            {
                // Without this, a second Enter before the previous routine ends would run two
                // routines writing to the same text.
                if (dialogueCoroutine != null) StopCoroutine(dialogueCoroutine);
                dialogueCoroutine = StartCoroutine(PlayDialogueRoutine());
            }
        );

        if (lookTarget != null)
        {
            GameManager.Instance.player.LookToTarget(lookTarget);
        }
        NpcLookAt look = GetComponentInParent<NpcLookAt>();

        if(look != null)
        {
            look.LookAt(GameManager.Instance.player.Camera.GetMouseLook());
        }
    }

    private IEnumerator PlayDialogueRoutine()
    {
        // Перебираем все строки диалога
        foreach (DialogueLine line in lines)
        {
            //Получаем актуальную строку перед печатью
            string localizedText = line.localizedText.GetLocalizedString();
            //Устанавливаем текст и сбрасываем прозрачность/счетчик символов
            DialogueUI.Instance.textComponent.text = localizedText;
            DialogueUI.Instance.textComponent.maxVisibleCharacters = 0;
            // Full alpha is restored because the previous line's fade-out left the text invisible.
            DialogueUI.Instance.textComponent.color = new Color(
                DialogueUI.Instance.textComponent.color.r,
                DialogueUI.Instance.textComponent.color.g,
                DialogueUI.Instance.textComponent.color.b, 1f);

            // Рассчитываем время на одну букву
            int totalCharacters = localizedText.Length;
            // For example, textSpeed 2 and 40 characters give 0.05 s per character. An empty
            // string falls back to 0.05 s, and the loop below then runs once.
            float timePerCharacter = totalCharacters > 0 ? line.textSpeed / totalCharacters : 0.05f;

            // 2. Пошаговое добавление букв
            for (int i = 0; i <= totalCharacters; i++)
            {
                // The loop runs from 0 to the full length inclusive, so typing takes one step
                // longer than textSpeed.
                DialogueUI.Instance.textComponent.maxVisibleCharacters = i;
                yield return new WaitForSeconds(timePerCharacter);
            }

            // 3. Пауза для чтения после завершения печати
            yield return new WaitForSeconds(line.holdTime);

            // 4. Скрытие текста по завершении строки
            yield return DialogueUI.Instance.textComponent.DOFade(0f, line.fadeOutTime).WaitForCompletion();
        }

        // Конец диалога
        Exit();
    }

    public void Exit()
    {
        Debug.Log("Диалог завершен!");

        DialogueUI.Instance.canvasGroup.DOFade(0, canvasFadeTime).OnComplete
            (
            () => { DialogueUI.Instance.canvasGroup.gameObject.SetActive(false);

                // OnExit fires before OnDialogueFinish, and both fire only after the canvas is
                // fully hidden.
                OnExit?.Invoke();
                OnDialogueFinish?.Invoke();
            }
            );

    }

    /// <summary>
    /// If the object is disabled mid-dialogue, the routine stops before reaching Exit, so neither
    /// finish event is raised.
    /// </summary>
    private void OnDisable()
    {
        if (dialogueCoroutine != null)
            StopCoroutine(dialogueCoroutine);
    }
}
