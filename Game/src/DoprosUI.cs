using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening; // Подключаем DOTween

/// <summary>
/// Only shows the interrogation; choices go out through the two callbacks, which Dopros handles.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class DoprosUI : MonoBehaviour
{
    [Header("Компоненты интерфейса")]
    [SerializeField] private TextMeshProUGUI questionText;
    [SerializeField] private Transform answersContainer;

    [Header("Префабы")]
    [SerializeField] private GameObject answerButtonPrefab;

    [Header("Настройки DOTween")]
    [SerializeField] private float fadeDuration = 0.3f;    // Длительность появления/исчезновения
    [SerializeField] private Ease fadeEase = Ease.InOutQuad; // Тип интерполяции

    // События (Callbacks) - МОЗГ снаружи от интерфейса
    
    public Action<DoprosAnswer> OnAnswerSelected;
    public Action OnNextPressed;

    private CanvasGroup canvasGroup;
    private Tween fadeTween;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();

        // При старте игры моментально делаем панель прозрачной и неактивной
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// Плавно включает панель диалога (Alpha = 1) и разблокирует актив кнопок.
    /// </summary>
    public void Activate()
    {
        // Kills the running fade first so a fade-out still going can't finish after this fade-in.
        fadeTween?.Kill(); // Обрываем текущую анимацию, если она была запущена

        // Делаем доступным визуально и интерактивно
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        fadeTween = canvasGroup.DOFade(1f, fadeDuration)
            .SetEase(fadeEase)
            .SetLink(this.gameObject);
    }

    /// <summary>
    /// Плавно скрывает панель (Alpha = 0) и ставит кнопкам флаг "не активно".
    /// </summary>
    public void Deactivate()
    {
        fadeTween?.Kill();

        // Моментально выключаем возможность случайных нажатий во время анимации исчезновения
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        fadeTween = canvasGroup.DOFade(0f, fadeDuration)
            .SetEase(fadeEase)
            .SetLink(this.gameObject);
    }

    /// <summary>
    /// Удаляет все старые кнопки из контейнера.
    /// </summary>
    private void ClearAnswers()
    {
        foreach (Transform child in answersContainer)
        {
            // Destroy waits until the end of the frame, so old buttons are still children while
            // the new ones are added.
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Отображает вопрос узла и создает соответствующие кнопки-ответы.
    /// </summary>
    public void DisplayNode(DoprosNode node)
    {
        Activate(); // Автоматически проявляем окно, если оно было скрыто

        ClearAnswers();
        questionText.text = node.text;

        foreach (var answer in node.answers)
        {
            // One button per answer, in list order; an empty list leaves only the question text.
            GameObject btnObj = Instantiate(answerButtonPrefab, answersContainer);
            TextMeshProUGUI btnText = btnObj.GetComponentInChildren<TextMeshProUGUI>();

            if (btnText != null) btnText.text = answer.answerText;

            // Each listener captures its own answer, because a foreach variable is new on every
            // pass.
            btnObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnAnswerSelected?.Invoke(answer);
            });
        }
    }

    /// <summary>
    /// Режим реплики допрашивающего.
    /// Создает одну кнопку для перехода дальше.
    /// </summary>
    public void DisplayInterviewerReaction(string reactionText)
    {
        Activate();

        ClearAnswers();

        // Показываем саму реплику
        questionText.text = reactionText;

        // Создаем кнопку подтверждения
        GameObject btnObj = Instantiate(answerButtonPrefab, answersContainer);
        TextMeshProUGUI btnText = btnObj.GetComponentInChildren<TextMeshProUGUI>();

        // A single button with fixed text, not localized, that only moves on.
        if (btnText != null) btnText.text = "...";

        // Вешаем событие перехода к следующему вопросу
        btnObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnNextPressed?.Invoke();
        });
    }
}
