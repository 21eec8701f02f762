/// <summary>
/// The proof search quest; its items and SledakHata reach it through Instance.
/// </summary>
public class Quest_Proof : SearchQuestBehaviour
{
    public static Quest_Proof Instance;

    private void Awake()
    {
        if (Instance == null) Instance = this; else Destroy(gameObject);
    }
}
