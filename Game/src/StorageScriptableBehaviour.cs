/*
 * Stores an asset's unlocked flag through StorageManager under the key item_unlocked_ plus
 * storage_id, as 1 for unlocked and 0 for locked. IsUnlocked falls back to isUnlockedByDefault
 * when nothing is stored. Lock writes that default back rather than 0.
 */
using UnityEngine;

public abstract class StorageScriptableBehaviour : ScriptableObject
{
    [Space(2f)]
    public string storage_id = "";

    public bool isUnlockedByDefault;

    public string GetSaveKey()
    {
        return "item_unlocked_" + storage_id;
    }

    public bool IsUnlocked()
    {
        if (string.IsNullOrEmpty(storage_id))
        {
            GameTools.ShowLog("STORAGE", "На объекте " + name + " не задан storage_id!", Color.red);
            return false;
        }

        int defaultVal = isUnlockedByDefault ? 1 : 0;

        // Используем StorageManager вместо прямого обращения к PlayerPrefs
        return StorageManager.LoadInt(GetSaveKey(), defaultVal) == 1;
    }

    public void Unlock(bool saveNow = false)
    {
        if (string.IsNullOrEmpty(storage_id))
            return;

        // Skips the write and the log when already unlocked, including by default.
        if (!IsUnlocked())
        {
            // Используем StorageManager вместо прямого обращения к PlayerPrefs
            StorageManager.SetInt(GetSaveKey(), 1, saveNow);
            GameTools.ShowLog("STORAGE", "Предмет " + storage_id + " успешно разблокирован!", Color.green);
        }
    }

    public void Lock(bool saveNow = false)
    {
        if (string.IsNullOrEmpty(storage_id))
            return;

        // With isUnlockedByDefault set, Lock stores 1, so the item reads as unlocked afterwards.
        int val = isUnlockedByDefault ? 1 : 0;

        // Используем StorageManager вместо прямого обращения к PlayerPrefs
        StorageManager.SetInt(GetSaveKey(), val, saveNow);
    }

    [ContextMenu("Generate Storage ID")]
    public void SetStorageId()
    {
        if (string.IsNullOrEmpty(storage_id))
        {
            // Example: an asset named "Old Key" gets the id old_key.
            storage_id = name.ToLower().Replace(" ", "_");
            GameTools.ShowLog("STORAGE", "Сгенерирован ID для " + name + ": " + storage_id, Color.cyan);
        }
        else
        {
            GameTools.ShowLog("STORAGE", "ID для " + name + " уже существует и не был изменен.", Color.yellow);
        }
    }
}
