/*
 * Asset pairing an item's announcement line with its quest-panel description text.
 */
using UnityEngine.Localization;
using UnityEngine;

[CreateAssetMenu(fileName = "ProofData", menuName = "Game/ProofData")]
public class QuestData : ScriptableObject
{
    public LocalizedString onStartFindDialogueText;
    public LocalizedString itemDescriptionForUI;
}
