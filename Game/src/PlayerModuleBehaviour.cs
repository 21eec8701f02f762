using UnityEngine;

// Base for the components the Player hub wires up. Each module talks to the rest of
// the game through the Player reference.
[RequireComponent(typeof(Player))]
public class PlayerModuleBehaviour : MonoBehaviour
{
    protected Player player;
    protected PlayerData playerData;

    /// <summary>
    /// Must be called before Start, because modules read playerData there.
    /// </summary>
    public virtual void SetPlayer(Player player)
    {
        this.player = player;
        this.playerData = player.data;
    }
}
