/*
 * Plays a sound when the pointer enters or clicks a UI element. An assigned AudioResource is
 * played on the SFX channel, and AudioManager's built-in UI sound is used otherwise. Either sound
 * can be turned off with its flag.
 */
using Game.Audio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

public class UI_Audio_OnHoverAndClick : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    public bool useHover = true;
    public AudioResource hover;

    [Space]
    public bool useClick = true;
    public AudioResource click;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!useClick) return;
        if (click == null)
        {
            // With no clip assigned, false selects the click variant of the UI sound; the hover
            // handler passes true.
            AudioManager.Instance.PlayUI(false);

        }
        else
        {
            AudioManager.Instance.Play(AudioSourceType.SFX, click);
        }
        EventSystem.current.SetSelectedGameObject(null); // selected - default FALSE
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!useHover) return;
        if (hover == null)
        {
            AudioManager.Instance.PlayUI(true);
        }
        else
            AudioManager.Instance.Play(AudioSourceType.SFX, hover);
    }

}
