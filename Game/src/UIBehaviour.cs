/*
 * Base for UI panels: holds the container object and, once SetPlayer runs, follows the player's
 * pause event until the component is disabled.
 */
using UnityEngine;

public class UIBehaviour : MonoBehaviour
{
    [Header("General")]
    public GameObject container;

    protected Player player;

    public virtual void SetPlayer(Player player)
    {
        this.player = player;
        player.OnPause += OnPause;
    }

    public virtual void Start()
    {
    }
    
    public virtual void OnDisable()
    {
        // Nothing to unsubscribe if SetPlayer was never called.
        if (player != null) player.OnPause -= OnPause;
    }

    public virtual void OnPause(bool isPause)
    {
    }

    public bool IsActive()
    {
        // activeSelf ignores whether parent objects are active.
        return container.activeSelf;
    }
}
