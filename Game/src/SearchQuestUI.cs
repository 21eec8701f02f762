/*
 * Shows and hides a quest panel by fading its CanvasGroup over one second with DOTween, optionally
 * with a found/total counter such as 2/5.
 */
using DG.Tweening;
using TMPro;
using UnityEngine.Localization;
using UnityEngine;

public class SearchQuestUI : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public TMP_Text count;
    public TMP_Text description;

    public void Show(int currentCount, int maxCount, LocalizedString description)
    {
        count.text = string.Format("{0}/{1}", currentCount, maxCount);
        this.description.text = description.GetLocalizedString();
        canvasGroup.DOFade(1, 1);
    }

    public void Show(LocalizedString description)
    {
        // Clears the counter so only the description shows.
        count.text = string.Empty;
        this.description.text = description.GetLocalizedString();
        canvasGroup.DOFade(1, 1);
    }

    public void Hide()
    {
        canvasGroup.DOFade(0, 1);
    }

    public void Start()
    {
        canvasGroup.alpha = 0;
    }
}
