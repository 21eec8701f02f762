/// <summary>
/// The prompt a use behaviour shows while something useable is aimed at.
/// </summary>
public interface IUseableHUD
{
    void Show();
    void Show(string message);
    void Hide();
}
