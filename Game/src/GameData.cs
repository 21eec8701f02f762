/*
 * Holds shared UI messages, use-state colors, UI sound clips and default settings as a creatable
 * asset. GetUseableKeyColor turns a use state into a hex color for key hints.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "Game Data", menuName = "Game/Game Data")]
public class GameData : GameDataBehaviour
{
    [Header("UI Messages")]
    public LocalizedString interactMessage;
    public LocalizedString grabMessage;

    [Header("UI")]
    public Color goodUseColor = Color.green;
    public Color badUseColor = Color.red;

    [Header("UI SFX")]
    public AudioClip clickClip;
    public AudioClip highlitedClip;
    public AudioClip disabledClip;

    [Header("Game Settings")]
    public float sensetivityDefaultValue = 10.0f;
    public float musicVolumeDefaultValue;
    public float sfxVolumeDefaultValue;
    public GameObject playerPrefab;

    /// <summary>
    /// Returns six hex digits without a leading '#'. For example, the default green gives "00FF00".
    /// </summary>
    public string GetUseableKeyColor(bool canUse) {
        return ColorUtility.ToHtmlStringRGB(canUse ? goodUseColor : badUseColor);
    }
}
