/*
 * Shown while the player is paused; its buttons resume or exit through the player.
 */
using UnityEngine;


public class PauseUI : PanelUIBehaviour
{
    public override void OnPause(bool isPause)
    {
        container.SetActive(isPause);
    }

    public void Resume()
    {
        player.Pause(false);
    }

    public void Exit()
    {
        player.ExitGame();
    }
}
