/*
 * Adds DOTween feedback to a UI element. Hovering grows the element slightly and gives its
 * optional icon a springy twist, and leaving shrinks it back. A click plays a squash on the icon,
 * or on the element itself if there is no icon. Disabling the element stops every tween and
 * restores its default scale and rotation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Color = UnityEngine.Color;
using Random = UnityEngine.Random;

public class UI_Animation_OnHoverAndClick : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public Transform icon;

    /// <summary>
    /// Tweens stopped here do not finish, so the transforms are reset by hand. Otherwise a
    /// re-enabled element could keep a half-scaled or tilted pose.
    /// </summary>
    private void OnDisable()
    {
        transform.DOKill();
        transform.localScale = Vector3.one;

        if (icon != null)
        {
            icon.DOKill();
            icon.localRotation = Quaternion.identity;
            icon.localScale = Vector3.one;
        }
    }

    #region POINTERS

    public void OnPointerEnter(PointerEventData eventData)
    {
        var scale = new Vector3(1.07f, 1.07f, 1f);
        var scaleDuration = 0.2f;

        var rotation = new Vector3(0f, 0f, 12f);
        var rotationDuration = 0.4f;
        var vibration = 6;
        var elasticity = 0.6f;

        // DOKill without completion freezes the current scale, so the new tween grows from
        // wherever the last one left off.
        transform.DOKill();
        transform.DOScale(scale, scaleDuration).SetEase(Ease.OutQuad);

        if (icon != null)
        {
            // Passing true jumps a running punch to its end before the rotation is zeroed. A fresh
            // 12° punch then always starts from upright.
            icon.DOKill(true);
            icon.localRotation = Quaternion.identity;
            icon.DOPunchRotation(rotation, rotationDuration, vibration, elasticity);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        float scaleDuration = 0.15f;

        transform.DOKill();
        transform.DOScale(Vector3.one, scaleDuration).SetEase(Ease.OutQuad);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The negative punch squashes x and y by up to 0.15 and springs back over 0.25 s.
        var punch = new Vector3(-0.15f, -0.15f, 0f);
        var duration = 0.25f;

        var vibration = 5;
        var elasticity = 0.5f;
        // Clearing the selection stops the button from staying in its selected visual state after
        // a click.
        EventSystem.current.SetSelectedGameObject(null);
        if (icon != null)
        {
            icon.DOKill(true);
            icon.localScale = Vector3.one;
            icon.DOPunchScale(punch, duration, vibration, elasticity);
        }
        else
        {
            transform.DOKill(true);
            transform.DOPunchScale(punch, duration, vibration, elasticity);
        }
    }

    #endregion
}
