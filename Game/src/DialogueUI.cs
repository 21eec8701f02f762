using TMPro;
using UnityEngine;

/// <summary>
/// The one dialogue canvas every Dialogue types its lines into.
/// </summary>
public class DialogueUI : MonoBehaviour
{
    public static DialogueUI Instance;

    public CanvasGroup canvasGroup;
    public TMP_Text textComponent;

    private void Awake()
    {
        if (Instance == null) Instance = this; else Destroy(gameObject);
    }
}
