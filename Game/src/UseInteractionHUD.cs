/*
 * Shows or hides one text element for the interaction prompt. Show with a message sets new text,
 * while Show without one keeps the previous text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class UseInteractionHUD : UseHUDBehaviour {
    public TMP_Text text;

    public override void Hide() {
        text.gameObject.SetActive(false);
    }

    public override void Show() {
        text.gameObject.SetActive(true);
    }

    public override void Show(string message) {
        text.gameObject.SetActive(true);
        text.text = message;
    }
}
