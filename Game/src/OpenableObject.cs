/*
 * Moves a transform between a closed pose and an open pose, either by sliding along a local
 * direction or by turning about one local axis, when a player uses it or a timer fires. OnUse,
 * Open and Close flip the shared isOpen flag through one move at a time, held in
 * animationCoroutine, so a new move stops the old one and starts from wherever the object is.
 * Awake records the closed local pose that every move returns to or offsets from. Optional timers
 * open once after Start and close after each open, and each move fires its UnityEvent and a
 * delayed sound clip.
 */
using System.Collections;
using UnityEngine.Localization;
using UnityEngine;
using UnityEngine.Events;

public class OpenableObject : UseableBehaviour
{
    // свойства
    [Header("Open")]
    public OpenType openType = OpenType.Rotation;
    /// <summary>
    /// Scales the animation clock, so a move lasts 1/speed seconds; for example, speed 2 gives 0.5
    /// s. It must be above zero for a move to finish.
    /// </summary>
    public float speed = 1;

    [Header("Rotation")]
    public Axis rotationAxis = Axis.Y; // ось вращения
    public float rotationAmount = 90; // угол вращения объекта

    [Header("Position")]
    public Vector3 direction = Vector3.back;
    public float positionAmount = 1;

    /// <summary>
    /// Seconds from an Open to the automatic Close, used only when autoClose is set.
    /// </summary>
    public float autoCloseAfter = 5;
    /// <summary>
    /// Seconds from Start to the automatic Open, used only when autoOpen is set.
    /// </summary>
    public float autoOpenAfter = 5;

    /// <summary>
    /// Closed local Euler angles. Although public, Awake overwrites it with the pose at load, so an
    /// inspector value does not last.
    /// </summary>
    public Vector3 startRotation;

    private Vector3 startPosition;

    [Header("Auto Close")]
    public bool autoClose;

    [Header("Auto Open")]
    public bool autoOpen;

    [Header("Overrided Message")]

    [SerializeField] private LocalizedString openMessage;
    [SerializeField] private LocalizedString closeMessage;

    [Header("Overrided Audio")]

    [SerializeField] private AudioSource audioSource; // источник аудио
    [Space]
    [SerializeField] private AudioClip openClip; // аудиоклип открытия
    [SerializeField] private float openClipDelay = 0;

    [Space]
    [SerializeField] private AudioClip closeClip; // аудиоклип закрытия
    [SerializeField] private float closeClipDelay = 1;


    [Header("Events")]
    [Space]
    public UnityEvent OnOpen;
    [Space]
    public UnityEvent OnClose;

    /// <summary>
    /// Set when a move starts, not when it ends, so a use during a move reverses it.
    /// </summary>
    private bool isOpen;
    /// <summary>
    /// The one running open or close move, which each Open or Close stops and replaces.
    /// </summary>
    private Coroutine animationCoroutine;
    private Coroutine autoCloseCoroutine;

    private void Awake()
    {
        startRotation = transform.localRotation.eulerAngles;
        // Local position, the space OpenByPosition and CloseByPosition move in, so a move of the
        // parent after Awake is kept.
        startPosition = transform.localPosition;
    }

    // инициализация
    public override void Start()
    {
        if (autoOpen)
        {
            if (isOpen)
                return;

            // Kept as the animation handle, so an Open by hand before the wait ends stops this
            // timer instead of letting it open again later.
            animationCoroutine = StartCoroutine(AutoOpen());
        }
    }

    public override void OnUse(Player player)
    {
        if (isOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    // получить сообщение для пользовательского интерфейса
    public override string GetMessage()
    {
        if (!isOpen)
        {
            // The open prompt also shows during a closing move, since isOpen changes when the
            // close starts.
            return openMessage.GetLocalizedString();
        }
        else
        {
            return closeMessage.GetLocalizedString();
        }
    }

    public void Open()
    {
        if (isOpen)
            return;

        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }

        // Unity runs the new coroutine's body up to its first yield inside StartCoroutine, so
        // isOpen and OnOpen are already updated when Open returns.
        switch (openType)
        {
            case OpenType.Position:
                animationCoroutine = StartCoroutine(OpenByPosition());
                break;
            case OpenType.Rotation:
                animationCoroutine = StartCoroutine(OpenByRotation());
                break;
        }

        PlayAudio(openClip, openClipDelay);

        // The timer keeps a handle of its own, so a Close before it ends stops the sliding or
        // turning, and a new open restarts the timer.
        if (autoClose)
        {
            if (autoCloseCoroutine != null)
            {
                StopCoroutine(autoCloseCoroutine);
            }
            autoCloseCoroutine = StartCoroutine(AutoClose());
        }
    }

    public void Close()
    {
        if (!isOpen)
            return;

        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }

        switch (openType)
        {
            case OpenType.Position:
                animationCoroutine = StartCoroutine(CloseByPosition());
                break;
            case OpenType.Rotation:
                animationCoroutine = StartCoroutine(CloseByRotation());
                break;
        }

        PlayAudio(closeClip, closeClipDelay);
    }

    // открыть дверь
    IEnumerator OpenByPosition()
    {
        // локальная позиция объекта и позиция открытия
        Vector3 startPosition = transform.localPosition;
        // Example: direction (0,0,-1) and positionAmount 1 move the object one unit back from its
        // closed local position, also when opened again while closing.
        Vector3 endPosition = this.startPosition + positionAmount * direction;

        isOpen = true;
        OnOpen.Invoke();

        // time runs from 0 to 1. Each frame adds deltaTime*speed, so at speed 1 and 60 fps a move
        // takes about 60 frames.
        float time = 0;
        while (time < 1)
        {
            transform.localPosition = Vector3.Lerp(startPosition, endPosition, time);
            yield return null;

            time += Time.deltaTime * speed;
        }

        // Snaps to the exact end, since the loop stops at the last time below 1 and never lerps
        // with 1 itself.
        transform.localPosition = endPosition;
    }

    IEnumerator OpenByRotation()
    {
        Vector3 rotation = this.startRotation;

        switch (rotationAxis)
        {
            case Axis.X:
                // Adds to the closed pose's angles, so opening again while closing still ends at
                // the open pose.
                rotation.x += rotationAmount;
                break;
            case Axis.Y:
                rotation.y += rotationAmount;

                break;
            case Axis.Z:
                rotation.z += rotationAmount;
                break;
        }


        // локальное вращение объекта и вращения для открытия
        Quaternion startRotation = transform.localRotation;
        Quaternion endRotation = Quaternion.Euler(rotation);

        isOpen = true;
        OnOpen.Invoke();

        float time = 0;
        while (time < 1)
        {
            transform.localRotation = Quaternion.Slerp(startRotation, endRotation, time);
            yield return null;

            time += Time.deltaTime * speed;
        }

        // Same final snap as the position move, so the open pose is exact.
        transform.localRotation = endRotation;
    }

    IEnumerator CloseByRotation()
    {
        Quaternion startRotation = transform.localRotation;
        Quaternion endRotation = Quaternion.Euler(this.startRotation);

        isOpen = false;
        OnClose.Invoke();

        float time = 0;
        while (time < 1)
        {
            transform.localRotation = Quaternion.Slerp(startRotation, endRotation, time);
            yield return null;

            time += Time.deltaTime * speed;
        }

        transform.localRotation = endRotation;
    }

    IEnumerator CloseByPosition()
    {
        Vector3 startPosition = transform.localPosition;
        Vector3 endPosition = this.startPosition;

        isOpen = false;
        OnClose.Invoke();

        float time = 0;
        while (time < 1)
        {
            transform.localPosition = Vector3.Lerp(startPosition, endPosition, time);
            yield return null;

            time += Time.deltaTime * speed;
        }

        transform.localPosition = endPosition;
    }

    IEnumerator AutoClose()
    {
        // If the object was already closed by hand when the wait ends, Close returns at once.
        yield return new WaitForSeconds(autoCloseAfter);
        Close();
    }

    private IEnumerator AutoOpen()
    {
        yield return new WaitForSeconds(autoOpenAfter);
        Open();
    }

    // проигрывание аудио с задержкой
    private void PlayAudio(AudioClip clip, float delay)
    {
        if (!useSFX)
            return;

        // A separate coroutine that Open and Close do not stop, so a clip still plays after its
        // delay even if the move was reversed meanwhile.
        StartCoroutine(PlayAudioDelayed(clip, delay));
    }


    // отложенное воспроизведение
    private IEnumerator PlayAudioDelayed(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);     // ждем delay секунд
        audioSource.PlayOneShot(clip);              // проигрываем аудио
    }
}
