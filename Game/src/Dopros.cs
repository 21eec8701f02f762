using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// Runs the scored interrogation: a node graph of questions and reactions, then a good or bad
/// dialogue and ending screen chosen by total score.
/// </summary>
public class Dopros : MonoBehaviour
{
    public static Dopros Instance;

    [Header("Конфигурация допроса")]
    [SerializeField] private DoprosNode startNode; // Привязываем стартовый файл/узел диалога

    [Header("Ссылки на UI")]
    [SerializeField] private DoprosUI doprosUI; // Привязываем созданный выше компонент UI

    private DoprosNode currentNode;
    /// <summary>
    /// Where the Continue button goes after a reaction; only used in reaction mode.
    /// </summary>
    private DoprosNode pendingNextNode;
    private int totalScore; // Набранная сумма очков

    [Header("Диалоги после допроса")]
    public Dialogue goodDialogue;
    public Dialogue badDialogue;

    [Header("Настройки таймингов (в секундах)")]
    [SerializeField]
    private float delayBeforeCanvas = 1.5f;
    [SerializeField]
    private float canvasFadeDuration = 0.5f;
    [SerializeField]
    private float displayCanvasDuration = 3.0f;
    [SerializeField]
    private float blackFadeDuration = 0.8f;

    [Space]
    [Header("Финальные экраны (CanvasGroups)")]
    public CanvasGroup goodCanvas;
    public CanvasGroup badCanvas;
    public CanvasGroup black;

    public GameObject sledak;
    public Transform sledakHead;

    public void Awake()
    {
        // A second copy destroys itself, but the rest of Awake still runs on it this frame.
        if (Instance == null) Instance = this;
        else Destroy(gameObject);

        // All ending screens start hidden and don't take clicks.
        SetupCanvasGroupImmediate(goodCanvas, 0f);
        SetupCanvasGroupImmediate(badCanvas, 0f);
        SetupCanvasGroupImmediate(black, 0f);

    }

    private void Start()
    {
        // Подключаем события из UI к логике Допроса
        if (doprosUI != null)
        {
            InitializeUISubscriptions();
        } 
    }

    private void InitializeUISubscriptions()
    {
        doprosUI.OnAnswerSelected += HandleAnswerSelected;
        doprosUI.OnNextPressed += HandleNextPressed;
    }

    // --- Управление жизненным циклом допроса ---

    /// <summary>
    /// Запускает прохождение допроса (вызывается, допустим, при взаимодействии с персонажем).
    /// </summary>
    public void Activate()
    {
        // Player setup only runs when both the manager and player exist; the score reset and start
        // node run anyway.
        if (GameManager.Instance != null && GameManager.Instance.player != null)
        {
            GameManager.Instance.player.DisableInput();
            // The character controller is turned off so it can't move the player during the scene.
            GameManager.Instance.player.GetComponent<CharacterController>().enabled = false;
            sledak.SetActive(true);
            GameManager.Instance.player.LookToTarget(sledakHead);

            // Страховочная привязка UI игрока, если объект не был назначен в инспекторе
            if (doprosUI == null)
            {
                doprosUI = GameManager.Instance.player.doprosUI;
                // Subscribes just once, here, for a UI taken from the player; Start skipped
                // subscribing because the field was empty then.
                InitializeUISubscriptions();
            }
        }

        // Frees the cursor so answer buttons can be clicked.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        // Resetting first lets the interrogation be run again without carrying over points.
        totalScore = 0; // Сбрасываем очки перед началом новой проверки
        MoveToNode(startNode);
    }

    // --- Логика переходов и игровой процесс ---
    private void MoveToNode(DoprosNode node)
    {
        // A null node, such as an answer with no next node, ends the interrogation.
        currentNode = node;

        // Если узел пустой — считаем, что диалог закончился
        if (currentNode == null)
        {
            EndDopros();
            return;
        }

        // ЛОГИКА ДИАЛОГА: Если помощник просто отвечает что-то "на реплику"
        if (currentNode.isInterviewerReactionOnly)
        {
            // При нажатии кнопки "Продолжить" пойдем к первому варианту ответа ниже
            pendingNextNode = currentNode.answers.Count > 0 ? currentNode.answers[0].nextNode : null;

            doprosUI.DisplayInterviewerReaction(currentNode.text);
            return;
        }

        // СТАНДАРТНАЯ ЛОГИКА: Вывод вопроса и доступных вариантов кнопок
        doprosUI.DisplayNode(currentNode);
    }

    private void HandleAnswerSelected(DoprosAnswer selectedAnswer)
    {
        // Накапливаем очки в общую копилку
        totalScore += selectedAnswer.scoreReward;

        Debug.Log($"[Допрос] Ответ выбран! Получено очков: {selectedAnswer.scoreReward}. Всего очков: {totalScore}");

        // ЛОГИКА ДИАЛОГА: Помощник делает короткую реплику в ответ на ваш выбор
        if (!string.IsNullOrEmpty(selectedAnswer.interviewerReaction))
        {
            // The move is held until Continue is pressed so the reaction can be read first.
            pendingNextNode = selectedAnswer.nextNode;
            doprosUI.DisplayInterviewerReaction(selectedAnswer.interviewerReaction);
        }
        else
        {
            // Стандартный логический переход к следующему ответвлению
            MoveToNode(selectedAnswer.nextNode);
        }

    }

    private void HandleNextPressed()
    {
        MoveToNode(pendingNextNode);
    }

    // --- Финализация и результаты ---
    private void EndDopros()
    {
        Debug.Log($"[Допрос] Диалог завершен. Набранная сумма очков: {totalScore}");

        // 1. Моментально блокируем и скрываем саму UI-панель вопросов
        if (doprosUI != null)
        {
            doprosUI.Deactivate();
        }

        // 2. Вызываем метод для финального управления результатом
        OnDoprosFinished(totalScore);
    }

    /// <summary>
    /// Событие, которое вызывается по окончании диалога с помощником.
    /// Внутри запускает длинную цепочку анимаций UI и затемнения экрана.
    /// </summary>
    private void OnDoprosFinished(int finalScore)
    {
        // Seven or more points chooses the good branch; any lower total, including negative,
        // chooses the bad one.
        if (finalScore >= 7)
        {
            // Subscribed just before Enter and removed in the handler, so each run of the ending
            // fires once.
            goodDialogue.OnExit += GoodDialogue_OnExit;
            goodDialogue.Enter();
        }
        else
        {
            badDialogue.OnExit += BadDialogue_OnExit;
            badDialogue.Enter();
        }
    }

    private void BadDialogue_OnExit()
    {
        badDialogue.OnExit -= BadDialogue_OnExit;
        ExecuteFinalSequence(badCanvas);
    }

    private void GoodDialogue_OnExit()
    {
        goodDialogue.OnExit -= GoodDialogue_OnExit;
        ExecuteFinalSequence(goodCanvas);
    }

    private void ExecuteFinalSequence(CanvasGroup targetCanvas)
    {

        // Without a target screen, the black fades don't run at all.
        if (targetCanvas == null) return;

        // Steps: fade to black, show the screen under the black, wait 0.4 s, fade back in, hold,
        // then fade to black for good.
        Sequence finalSequence = DOTween.Sequence();

        finalSequence
            // ЭТАП 1: Затемнение экрана перед показом финального Canvas
            .AppendCallback(() =>
            {
                // Raycasts are blocked while black is on screen so the screen under it can't be
                // clicked.
                if (black != null) black.blocksRaycasts = true;
            })
            .Append(black.DOFade(1f, blackFadeDuration).SetEase(Ease.OutQuad))

            // ЭТАП 2: Под черным экраном включаем нужный Canvas
            .AppendCallback(() =>
            {
                targetCanvas.alpha = 1f;
                targetCanvas.interactable = true;
                targetCanvas.blocksRaycasts = true;
            })
            .AppendInterval(0.4f)

            // ЭТАП 3: Убираем затемнение, Canvas остаётся на экране
            .Append(black.DOFade(0f, blackFadeDuration).SetEase(Ease.InQuad))
            .AppendCallback(() =>
            {
                if (black != null) black.blocksRaycasts = false;
            })
            .AppendInterval(displayCanvasDuration)

            // ЭТАП 4: Финальное затемнение экрана
            .AppendCallback(() =>
            {
                if (black != null) black.blocksRaycasts = true;
            })
            .Append(black.DOFade(1f, blackFadeDuration).SetEase(Ease.OutQuad))
            .OnComplete(() =>
            {
                Debug.Log("[Допрос Финал] Игра ушла в финальный черный экран. Полный цикл завершен.");
            })
            .SetLink(this.gameObject);
           
    }
    private void SetupCanvasGroupImmediate(CanvasGroup cg, float alpha)
    {
        if (cg == null) return;

        cg.alpha = alpha;
        // Above half opacity counts as visible: 0 turns input off and 1 turns it on.
        cg.interactable = alpha > 0.5f;      // Разрешаем клики лишь когда окно видимо
        cg.blocksRaycasts = alpha > 0.5f;    // Блокируем случайные нажатия по невидимому экрану
    }

    /// <summary>
    /// Unsubscribing stops the UI and dialogues from still referring to a destroyed Dopros.
    /// </summary>
    private void OnDestroy()
    {
        // Защита от утечек памяти при выходе из игры
        if (doprosUI != null)
        {
            doprosUI.OnAnswerSelected -= HandleAnswerSelected;
            doprosUI.OnNextPressed -= HandleNextPressed;
        }

        if (goodDialogue != null) goodDialogue.OnExit -= GoodDialogue_OnExit;
        if (badDialogue != null) badDialogue.OnExit -= BadDialogue_OnExit;
    }
}
