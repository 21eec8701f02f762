/*
 * Plays an intro of slides at Start on one DOTween sequence while player input is off, then fades
 * out a black background and gives input back. Each slide fades in at a running time pointer and
 * holds. It then fades out while the next slide fades in at that same moment.
 */
using DG.Tweening;
using UnityEngine;

public class StartSlidersUI : MonoBehaviour
{
    [SerializeField] private Slide[] slides;

    [Header("Задний фон (чтобы игра не просвечивала)")]
    [Tooltip("Повесь сюда CanvasGroup черного фона, который лежит ПОД слайдами")]
    [SerializeField] private CanvasGroup backgroundCanvasGroup;

    private void Start()
    {
        // Checked before input is disabled, so with no slides input stays on.
        if (slides == null || slides.Length == 0) return;

        if (GameManager.Instance != null && GameManager.Instance.player != null)
        {
            GameManager.Instance.player.DisableInput();
        }


        if (backgroundCanvasGroup != null)
        {
            backgroundCanvasGroup.alpha = 1f;
        }


        foreach (Slide slide in slides)
        {
            // Hidden up front so no slide shows before its turn.
            if (slide != null) slide.CanvasGroup.alpha = 0f;
        }


        Sequence dynamicSequence = DOTween.Sequence();


        // Example with two slides of 1.5/2/1.5 s: slide 0 fades in at 0 and out at 3.5, and slide
        // 1 fades in at 3.5 and out at 7. The sequence ends at 8.5, and Append starts the
        // background fade after that.
        float currentTimePointer = 0f;


        for (int i = 0; i < slides.Length; i++)
        {
            Slide currentSlide = slides[i];
            if (currentSlide == null) continue;

            // --- ТАЙМИНГ ПОЯВЛЕНИЯ ---
            dynamicSequence.InsertCallback(currentTimePointer, () => {
                // Moved last among its siblings so the incoming slide draws over the one fading
                // out.
                currentSlide.GetComponent<RectTransform>().SetAsLastSibling();
                currentSlide.OnSlideShow();
            });
            dynamicSequence.Insert(currentTimePointer, currentSlide.CanvasGroup.DOFade(1f, currentSlide.showDuration));

            // Сдвигаем указатель времени. Теперь он указывает на момент, когда начнется исчезновение
            currentTimePointer += (currentSlide.showDuration + currentSlide.holdDuration);

            // --- ТАЙМИНГ ИСЧЕЗНОВЕНИЯ ---
            dynamicSequence.InsertCallback(currentTimePointer, () => currentSlide.OnSlideHide());
            dynamicSequence.Insert(currentTimePointer, currentSlide.CanvasGroup.DOFade(0f, currentSlide.hideDuration));
        }


        if (backgroundCanvasGroup != null)
        {
            dynamicSequence.Append(backgroundCanvasGroup.DOFade(0f, 1f));
        }

        // --- ЗАВЕРШЕНИЕ ---
        dynamicSequence.OnComplete(() =>
        {
            if (GameManager.Instance != null && GameManager.Instance.player != null)
            {
                GameManager.Instance.player.EnableInput();
            }
            // Runs only after the whole sequence, background fade included, so input comes back
            // when the screen is clear.
            this.enabled = false;
        });
    }

}
