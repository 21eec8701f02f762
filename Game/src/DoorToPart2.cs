/*
 * Opens the door's dialogue on interaction. ToPart2 shows a title, teleports the player to
 * hataSpawn one second later, and starts SledakHata's first dialogue seven seconds after that.
 */
using UnityEngine;

public class DoorToPart2 : MonoBehaviour
{
    public Dialogue dialogue;

    public void OnInteract()
    {
        GameManager.Instance.player.EnableDialogueMode(true, dialogue);
    }

    public void ToPart2()
    {
        GameManager.Instance.player.fade.ShowTitle(1,1,1);
        // Invoke looks methods up by name, so renaming Teleport or SledakActivate breaks these
        // calls without a compile error.
        Invoke("Teleport",1f); 
    }

    public void Teleport()
    {
        GameManager.Instance.player.Teleport(GameManager.Instance.hataSpawn);
        Invoke("SledakActivate", 7f);
    }

    public void SledakActivate()
    {
        SledakHata.Instance.sledakFirst.Enter();
    }
}
