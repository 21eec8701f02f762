/*
 * Shows a localized tooltip text while the pointer is over the element. The text is faded out at
 * start while the string loads asynchronously. Each hover copies the loaded string into the text
 * and fades it in, and leaving fades it out.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;

public class UI_Tooltip_OnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public TMP_Text text;
    public LocalizedString localizedString;

    string tooltip;

    private void Start()
    {
        text.DOFade(0f, 0.1f);
        // tooltip stays null until this lookup succeeds, and a failed lookup leaves it null. A
        // hover before that point therefore shows no loaded text.
        localizedString.GetLocalizedStringAsync().Completed += handle =>
        {
            if (handle.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
            {
                tooltip = handle.Result;
            }
        };
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        text.text = tooltip;
        text.DOFade(1f, 0.1f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        text.DOFade(0f, 0.1f);
    }
}
