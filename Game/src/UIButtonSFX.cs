/*
 * Plays hover and click sounds for the Button on the same object, through its own AudioSource if
 * set, otherwise through the player's audio. Clips come from the inspector overrides or from
 * GameData.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class UIButtonSFX : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    [Header("General")]
    public GameData gameData;
    public AudioSource audioSource;
    public bool overrideClips;


    [Header("Overrided Clips")]
    public AudioClip clickClip;
    public AudioClip highlightClip;
    public AudioClip disabledClip;

    private AudioClip click, highlight, disabled;
    private Button button;
    private Player player;

    public void SetPlayer(Player player)
    {
        this.player = player;
    }

    void Start()
    {
        // Requires a Button on this object; both pointer handlers read its interactable state.
        button = GetComponent<Button>();

        if (gameData == null)
        {
            // Falls back to the GameManager's data when none is assigned in the inspector.
            gameData = GameManager.Instance.gameData;
            if (gameData == null)
                Debug.LogError("UI Button SFX gameData is null!");
        }
        
        click = overrideClips ? clickClip : gameData.clickClip;
        highlight = overrideClips ? highlightClip : gameData.highlitedClip;
        disabled = overrideClips ? disabledClip : gameData.disabledClip;
    }

    private void Play(AudioClip clip)
    {
        if (audioSource == null && player == null)
            Debug.LogError("UI Button SFX player is null!");
        
        // A set AudioSource takes priority over the player's audio.
        if (audioSource != null)
            audioSource.PlayOneShot(clip);
        else if (player != null)
            player.Audio.PlayAudio(clip);
        else 
            Debug.LogError("Play UI Button SFX Eror!");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Non-interactable buttons stay silent on hover but play the disabled clip on click.
        if (button.interactable)
        {
            Play(highlight);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (button.interactable)
        {
            Play(click);
        }
        else
        {
            Play(disabled);
        }

        // Clears the selection after each click so the button doesn't stay selected.
        EventSystem.current.SetSelectedGameObject(null);
    }
}
