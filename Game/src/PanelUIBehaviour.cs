/*
 * Panel base that starts hidden; Show and Hide toggle its container and add or remove it from
 * PlayerUI's list.
 */
using UnityEngine;

public class PanelUIBehaviour : UIBehaviour
{
    public PlayerUI playerUI;

    public override void Start()
    {
        container.SetActive(false);
    }


    public virtual void Show()
    {
        container.SetActive(true);
        playerUI.AddPanelToList(this);
    }

    public virtual void Hide()
    {
        container.SetActive(false);
        playerUI.RemovePanelFromList(this);
    }
}
