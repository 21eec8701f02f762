using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : GameManagerBehaviour
{
    public static GameManager Instance;

    public Transform spawn;

    public Transform hataSpawn;
    public Transform part3Spawn;

    public Player player;

    public override void Awake()
    {
        // Инициализируем экзмепляр класса текущим объектом если он сам равен NULL
        // A duplicate stops here, before it makes a player of its own.
        if (Instance == null) Instance = this; else { Destroy(gameObject); return; }

        base.Awake();

        CreatePlayer();
    }

    private void CreatePlayer()
    {
        //Создаем объект игрока и вставляем в переменную, для доступа к нему позже
        player = Instantiate(gameData.playerPrefab, spawn.position, spawn.rotation).GetComponent<Player>();

    }

    public void StartGame()
    {
        player.EnableInput();
    }
}
