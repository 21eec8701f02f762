/*
 * Fades a full-screen CanvasGroup and a title CanvasGroup with DOTween, and blocks player input
 * while they play. Show flashes the overlay in and out over one total duration. ShowTitle chains
 * five tweens: overlay in, title in, a hold, title out, then overlay out.
 */
using DG.Tweening;
using UnityEngine;

public class UIFade : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public CanvasGroup title;

    private void Start()
    {
        canvasGroup.alpha = 0f;
        title.alpha = 0f;
    }

    /// <summary>
    /// The duration is split in half. With 2, the overlay fades in over 1 s and out over 1 s. Input
    /// comes back when the fade-out starts, not when it ends.
    /// </summary>
    public void Show(float duration)
    {
        GameManager.Instance.player.DisableInput();
        title.alpha = 0f;
        canvasGroup.DOFade(1f, duration * 0.5f).OnComplete(() =>
        {
            canvasGroup.DOFade(0, duration * 0.5f);
            GameManager.Instance.player.EnableInput();

        });
    }

    public void Hide(float duration)
    {
        canvasGroup.DOFade(0f, duration);
        title.DOFade(0f, duration);
    }

    public void ShowTitle(float durationIn, float durationText, float durationOut)
    {
        title.alpha = 0f;
        GameManager.Instance.player.DisableInput();
        canvasGroup.DOFade(1f, durationIn).OnComplete(() =>
        {
            title.DOFade(1f, durationText).OnComplete(() =>
            {
                // Fading from 1 to 1 changes nothing and works only as a 2-second hold. The whole
                // sequence lasts durationIn + 2·durationText + 2 + durationOut.
                title.DOFade(1f, 2f).OnComplete(() =>
                {
                    title.DOFade(0, durationText).OnComplete(() =>
                    {
                        canvasGroup.DOFade(0f, durationOut).OnComplete(() =>
                        {
                            GameManager.Instance.player.EnableInput();
                        });
                    });
                });
            });
        });
    }
}
