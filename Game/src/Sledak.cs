/*
 * Puts the player into dialogue mode with this object's dialogue.
 */
using UnityEngine;

public class Sledak : MonoBehaviour
{
    public Dialogue dialogue;

    public void StartDialogue() => GameManager.Instance.player.EnableDialogueMode(true, dialogue);
}
