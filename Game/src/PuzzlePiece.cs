/*
 * Makes a UI element draggable as one piece of a jigsaw puzzle. PuzzleManager calls Init with
 * itself and the piece's goal position. Each drag moves the piece in canvas units, and releasing
 * it asks the manager to check every piece.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PuzzlePiece : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    // Мировая позиция, куда этот пазл должен встать в центре Канваса
    [HideInInspector] public Vector3 targetWorldPosition; 

    private RectTransform rectTransform;
    private CanvasGroup canvasGroup;
    private PuzzleManager manager;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        // Adds a CanvasGroup when none is present, so the alpha changes during a drag have
        // something to act on.
        if (canvasGroup == null) canvasGroup = gameObject.AddComponent<CanvasGroup>();
    }

    public void Init(PuzzleManager puzzleManager, Vector3 targetPos)
    {
        manager = puzzleManager;
        targetWorldPosition = targetPos;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (canvasGroup != null) canvasGroup.alpha = 0.8f;
        // Moves the piece to the end of its parent's children, so it draws above the other pieces
        // while it is dragged.
        rectTransform.SetAsLastSibling();
    }

    /// <summary>
    /// The pointer delta is in screen pixels, so it is divided by the canvas scale factor. For
    /// example, a 20-pixel move at scale 2 shifts anchoredPosition by 10.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        // Двигаем в 2D uGUI с учетом масштаба холста
        rectTransform.anchoredPosition += eventData.delta / manager.GetCanvasScale();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (canvasGroup != null) canvasGroup.alpha = 1f;
        // This relies on Init having set manager before the first drag.
        manager.CheckPuzzleState();
    }
}
