using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the list of panels that are open.
/// </summary>
public class PlayerUI : MonoBehaviour
{
    public List<PanelUIBehaviour> openPanels = new List<PanelUIBehaviour>();

    public void AddPanelToList(PanelUIBehaviour panel)
    {
        if (!openPanels.Contains(panel)) openPanels.Add(panel);
    }

    public void RemovePanelFromList(PanelUIBehaviour panel)
    {
        openPanels.Remove(panel);
    }
}
