using UnityEngine;

/// <summary>
/// Something the player can pick up and carry; UseGrab joins its Rigidbody to the player's joint.
/// </summary>
public interface IGrabbable
{
    void Grab(Player player);
    void Drop(Player player, DropPowerMode powerMode);
    bool CanUse();
    bool IsHidden();
    string GetMessage();
    Rigidbody GetRigidbody();
}
