/// <summary>
/// Something the player can aim at and use; UseInteraction shows its message and calls Use on the key press.
/// </summary>
public interface IUseable
{
    void Use(Player player);
    bool CanUse();
    bool IsHidden();
    string GetMessage();
}
