/*
 * Runs editor events when used, with an optional use limit. Once the limit is reached the object
 * disables and hides itself and raises a second event. PlaySFX is called on every accepted use,
 * and the prompt falls back to the shared interact message.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

public class InteractableObject : UseableBehaviour
{
    [Header("Interactions")]
    public UnityEvent OnInteraction;
    
    [Header("Limited interactions")]
    public bool limitedInteractions;
    public int maxInteractions = 1;
    [Space]
    public UnityEvent OnReachedMaxInteractions;

    private int interactions;
    
    public override void OnUse(Player player) {
        if (limitedInteractions && interactions >= maxInteractions) return;
        if (limitedInteractions) interactions++;
        
        OnInteraction.Invoke();

        // With a limit of 2, the second use raises interactions to 2 and triggers this block once;
        // any later use returns at the first check.
        if (interactions == maxInteractions) {
            canUse = false;
            isHidden = true;
            
            OnReachedMaxInteractions.Invoke();
        }

        PlaySFX();
    }

    public override string GetMessage() {
        GameData data = GameManager.Instance.gameData;
        if (message.IsEmpty) return data.interactMessage.GetLocalizedString();
        return message.GetLocalizedString();
    }
}
