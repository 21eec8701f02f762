/*
 * A base HUD with empty show and hide hooks for subclasses. Pausing hides its container and
 * unpausing shows it again.
 */
using UnityEngine;

public class UseHUDBehaviour : UIBehaviour, IUseableHUD
{
    public virtual void Hide()
    {
    }

    public virtual void Show()
    {
    }

    public virtual void Show(string message)
    {
    }

    public override void OnPause(bool isPause)
    {
        container.SetActive(!isPause);
    }
}
