/*
 * Awake starts a coroutine that waits for Addressables, pauses 0.3 s, runs LocaleManager's
 * initialization if an instance exists, calls PreloadData, then raises the static OnGameReady.
 * DefaultExecutionOrder(-10) runs this Awake before scripts with the default order. Subclasses
 * override Awake (calling base) and PreloadData for game-specific setup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.Initialization;

[DefaultExecutionOrder(-10)]
public class GameManagerBehaviour : MonoBehaviour
{
    public GameData gameData;
    
    /// <summary>
    /// This is static, so handlers stay attached across instances. Anything that subscribes after
    /// it fires misses it.
    /// </summary>
    public static event System.Action OnGameReady;

    public virtual void Awake()
    {
        StartCoroutine(Initialize());
    }

    private IEnumerator Initialize()
    {
        GameTools.ShowLog("INITIALIZATION", "Подготовка Addressables...", Color.yellow);

        AsyncOperationHandle initAddressables = Addressables.InitializeAsync();
        while (!initAddressables.IsDone) yield return null; // Ждем загрузки каталогов

        yield return new WaitForSeconds(0.3f); // Пауза для стабилизации

        GameTools.ShowLog("INITIALIZATION", "Инициализация локализации...", Color.yellow);
        if (LocaleManager.Instance != null)
        {
            // Yielding the nested coroutine suspends this routine until locale setup finishes
            // completely.
            yield return StartCoroutine(LocaleManager.Instance.Initialize());
        }
        GameTools.ShowLog("INITIALIZATION", "Предзагрузка данных...", Color.yellow);
        // PreloadData runs synchronously, so OnGameReady fires in the same frame it returns.
        PreloadData();


        // Оповещаем всех подписчиков, что система готова к работе
        OnGameReady?.Invoke();
    }


    public virtual void Start()
    {
        
    }

    public virtual void OnEnable()
    {
        
    }

    public virtual void OnDisable()
    {
        
    }

    // Метод для предзагрузки данных, переопределяется в классах наследниках под нужды игры
    public virtual void PreloadData()
    {

    }
}
