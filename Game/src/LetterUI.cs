/*
 * Fades a CanvasGroup in over one second on Show and out on Hide. Hide also gives control back to
 * the player, hiding the cursor and locking it.
 */
using DG.Tweening;
using UnityEngine;

public class LetterUI : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    private void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
    }

    public void Show()
    {
        canvasGroup.DOFade(1, 1f);
    }

    public void Hide()
    {
        canvasGroup.DOFade(0, 1f);
        GameManager.Instance.player.EnableInput();
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }
}
