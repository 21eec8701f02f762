/// <summary>
/// The trail search quest; its items and SledakHata reach it through Instance.
/// </summary>
public class Quest_Trail : SearchQuestBehaviour
{
    public static Quest_Trail Instance;

    private void Awake()
    {
        if (Instance == null) Instance = this; else Destroy(gameObject);
    }
}
