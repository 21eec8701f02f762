/*
 * On Start, switches the canvas to camera space, drawn by the player's UI camera 0.1 units ahead.
 */
using UnityEngine;

public class AssignUICameraToCanvas : MonoBehaviour
{
    public Canvas canvas;

    private void Start()
    {
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = GameManager.Instance.player.uiCamera;
        canvas.planeDistance = 0.1f;
    }
}
