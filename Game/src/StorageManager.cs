using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-memory cache over PlayerPrefs. Values written to PlayerPrefs some other way are not seen once
/// a key is cached.
/// </summary>
public static class StorageManager
{
    // Словари для хранения состояний в памяти (кэш)
    private static readonly Dictionary<string, int> intCache = new Dictionary<string, int>();
    private static readonly Dictionary<string, float> floatCache = new Dictionary<string, float>();

    // Очистка кэша (например, при старте новой игры или закрытии сохранений)
    public static void ClearCache()
    {
        // Only the cache is cleared; values on disk stay.
        intCache.Clear();
        floatCache.Clear();
    }

    // Умное получение Int
    public static int LoadInt(string key, int defaultValue = 0)
    {
        // Сначала смотрим в быстрой оперативной памяти
        if (intCache.TryGetValue(key, out int cachedValue))
        {
            return cachedValue;
        }

        // Если в памяти нет, лезем на диск
        if (PlayerPrefs.HasKey(key))
        {
            int loadedValue = PlayerPrefs.GetInt(key, defaultValue);
            intCache[key] = loadedValue; // Сохраняем в кэш для будущих запросов
            return loadedValue;
        }

        // An absent key is not cached, so each such lookup checks PlayerPrefs again.
        return defaultValue;
    }

    // Умное получение Float
    public static float LoadFloat(string key, float defaultValue = 0f)
    {
        if (floatCache.TryGetValue(key, out float cachedValue))
        {
            return cachedValue;
        }

        if (PlayerPrefs.HasKey(key))
        {
            float loadedValue = PlayerPrefs.GetFloat(key, defaultValue);
            floatCache[key] = loadedValue;
            return loadedValue;
        }

        return defaultValue;
    }

    // Умное сохранение Int (с проверкой на дубликаты)
    public static void SetInt(string key, int value, bool saveNow = true)
    {
        // Если в кэше уже лежит ровно это же значение, просто выходим (это экономит вызовы PlayerPrefs.Save)
        if (intCache.TryGetValue(key, out int cachedValue) && cachedValue == value)
        {
            // An equal value skips both the write and the save.
            return;
        }

        // Обновляем кэш и диск
        intCache[key] = value;
        PlayerPrefs.SetInt(key, value);

        if (saveNow)
        {
            Save();
        }
    }

    // Умное сохранение Float
    public static void SetFloat(string key, float value, bool saveNow = true)
    {
        // Floats count as equal within Mathf.Approximately, so tiny changes are not stored.
        if (floatCache.TryGetValue(key, out float cachedValue) && Mathf.Approximately(cachedValue, value))
        {
            return;
        }

        floatCache[key] = value;
        PlayerPrefs.SetFloat(key, value);

        if (saveNow)
        {
            Save();
        }
    }

    public static void DeleteKey(string key)
    {
        // A key is removed from both caches, since the same key could be used as int or float.
        intCache.Remove(key);
        floatCache.Remove(key);

        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
    }

    // Единая точка сохранения
    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
