using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The layout set up in the scene is the solved layout. Its positions become the targets before the
/// pieces are scattered, and the puzzle is reported finished once every piece is back within
/// allowedError.
/// </summary>
public class PuzzleManager : MonoBehaviour
{
    [SerializeField] private List<PuzzlePiece> pieces = new List<PuzzlePiece>();
    [SerializeField] private Button okButton;

    [Header("Настройки хаоса")]
    [SerializeField] private float mixRadius = 150f;

    [Header("Настройки точности (Мировые координаты)")]
    [Tooltip("Допустимая погрешность. Для мировых координат значения в районе 30-80 обычно идеальны.")]
    [SerializeField] private float allowedError = 50f;

    private List<Vector3> correctWorldPositions = new List<Vector3>();
    private Canvas canvas;

    void Start()
    {
        // Ищем Canvas, чтобы правильно считать delta при любом масштабе
        canvas = GetComponentInParent<Canvas>();

        // 1. Запоминаем правильные мировые позиции
        foreach (var piece in pieces)
        {
            if (piece != null)
            {
                // Записываем transform.position (мировую позицию)
                correctWorldPositions.Add(piece.transform.position);
            }
        }

        // 2. Перемешиваем
        ShufflePuzzle();
    }

    void ShufflePuzzle()
    {
        int recorded = 0;
        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] == null) continue;

            // Targets must be recorded before the offset below moves the piece, or the scattered
            // spot would become the goal. Only non-null pieces were recorded, so the target is taken
            // in recording order.
            pieces[i].Init(this, correctWorldPositions[recorded++]);

            // Обязательно для UI - используем RectTransform для хаоса
            RectTransform rt = pieces[i].GetComponent<RectTransform>();
            // mixRadius is in anchored canvas units while allowedError is compared in world units.
            // With a small radius, a piece can land already within tolerance.
            Vector2 randomOffset = Random.insideUnitCircle * mixRadius;
            rt.anchoredPosition += randomOffset;
            rt.localRotation = Quaternion.identity;
        }
    }

    public void CheckPuzzleState()
    {
        bool allCorrect = true;

        foreach (var piece in pieces)
        {
            if (piece == null) continue;

            // Считаем дистанцию между мировыми координатами
            float dist = Vector3.Distance(piece.transform.position, piece.targetWorldPosition);

            // A distance exactly equal to allowedError still counts as placed.
            if (dist > allowedError)
            {
                Debug.Log($"[Пазл] '{piece.name}' НЕ на месте. Дистанция: {dist:F1}. (Разрешено: {allowedError})");
                allCorrect = false;
            }
        }

        // An empty or all-null piece list also reaches this call.
        if (allCorrect) { TrashCan.Instance.OnFinishPuzzle();}
    }

    private void FinishDelayed()
    {

    }

    public float GetCanvasScale()
    {
        // Without a parent canvas the scale is 1, so drag deltas pass through unchanged.
        return canvas != null ? canvas.scaleFactor : 1f;
    }
}
