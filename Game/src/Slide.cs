using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slide with its own timings; its sound fades with it and the image slowly zooms.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Slide : MonoBehaviour
{
    [Header("Индивидуальные тайминги")]
    public float showDuration = 1.5f;  // Сколько появляется
    public float holdDuration = 2.0f;  // Сколько висит
    public float hideDuration = 1.5f;  // Сколько исчезает

    [HideInInspector]
    public CanvasGroup CanvasGroup;

    [Header("Настройки аудио")]
    [SerializeField] private AudioSource audioSource; // Источник звука (закинь его сюда в инспекторе)
    [SerializeField] private float maxVolume = 1.0f;  // Максимальная громкость для этого слайда

    private void Awake()
    {
        CanvasGroup = GetComponent<CanvasGroup>();
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>(); // На всякий случай попробуем найти сами
        }

        // Изначально делаем звук полностью выключенным
        if (audioSource != null)
        {
            // Starts silent so OnSlideShow can fade the volume in.
            audioSource.volume = 0f;
        }
    }

    // Вызывается из родительского менеджера при старте показа
    public void OnSlideShow()
    {
        // Without an AudioSource only the sound is skipped; the zoom still runs.
        if (audioSource != null)
        {
            // Включаем звук и плавно повышаем громкость до нужного значения
            audioSource.Play();
            audioSource.DOFade(maxVolume, showDuration).SetEase(Ease.Linear);
        }

        // Медленно увеличиваем картинку на время показа слайда
        transform.localScale = Vector3.one;
        // The zoom spans the whole life of the slide: with the defaults 1.5 + 2 + 1.5 = 5 seconds
        // up to scale 1.06.
        transform.DOScale(1.06f, showDuration + holdDuration + hideDuration).SetEase(Ease.Linear);
    }

    // Вызывается из родительского менеджера при старте скрытия
    public void OnSlideHide()
    {
        if (audioSource == null) return;

        // Плавно стишиваем звук, а затем полностью его выключаем (Stop)
        audioSource.DOFade(0f, hideDuration).SetEase(Ease.Linear).OnComplete(() => {
            // Stops only after the fade, so the sound does not cut off at full volume.
            audioSource.Stop();
        });
    }
}
