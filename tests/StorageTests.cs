/*
 * Checks persistence: an asset's unlock flag stored in PlayerPrefs under a key built from its
 * storage id, the rules for that id and the unlocked-by-default flag, and the cache StorageManager
 * keeps in front of PlayerPrefs. Restart begins a new start, so whatever still reads back after it
 * was saved.
 */
using UnityEngine;
using Xunit;

public class StorageTests : SceneTest
{
    private class KeyAsset : StorageScriptableBehaviour
    {
    }

    [Fact]
    public void UnlockIsSavedAndSurvivesANewStart()
    {
        KeyAsset key = ScriptableObject.CreateInstance<KeyAsset>();
        key.name = "Old Key";
        // The id is built from the name here: "Old Key" gives "old_key", and the prefs key checked
        // below carries it after its prefix.
        key.SetStorageId();
        Assert.Equal("old_key", key.storage_id);

        Assert.False(key.IsUnlocked());
        key.Unlock(true);
        Assert.Equal(1, PlayerPrefs.GetInt("item_unlocked_old_key"));

        // After the new start the unlock is read back from the saved key.
        Restart();
        Assert.True(key.IsUnlocked());

        key.Lock(true);
        Restart();
        Assert.False(key.IsUnlocked());
    }

    [Fact]
    public void IdRulesAndDefaults()
    {
        KeyAsset noId = ScriptableObject.CreateInstance<KeyAsset>();
        noId.isUnlockedByDefault = true;
        // With no id set, even a default-unlocked asset neither reports unlocked nor writes a
        // prefs key.
        noId.Unlock(true);
        Assert.False(noId.IsUnlocked());
        Assert.False(PlayerPrefs.HasKey("item_unlocked_"));

        KeyAsset named = ScriptableObject.CreateInstance<KeyAsset>();
        named.name = "Other Name";
        named.storage_id = "kept";
        // An id already set is kept rather than rebuilt from the name.
        named.SetStorageId();
        Assert.Equal("kept", named.storage_id);

        named.isUnlockedByDefault = true;
        // Lock without its flag leaves a default-unlocked asset reporting unlocked.
        named.Lock();
        Assert.True(named.IsUnlocked());
    }

    [Fact]
    public void StorageManagerCachesSkipsEqualValuesAndDeletesFromBothCaches()
    {
        // Once cached, a value written to PlayerPrefs some other way is not seen.
        StorageManager.SetInt("n", 5, false);
        PlayerPrefs.SetInt("n", 9);
        Assert.Equal(5, StorageManager.LoadInt("n"));

        // An equal value skips the write and the save, so nothing reaches the file.
        StorageManager.SetInt("n", 5, true);
        StorageManager.SetFloat("f", 1f, false);
        // 1e-9 is below half the float spacing at 1 (about 6e-8), so 1f + 1e-9f rounds to exactly
        // 1f and counts as the same value.
        StorageManager.SetFloat("f", 1f + 1e-9f, true);
        Restart();
        Assert.Equal(-1, StorageManager.LoadInt("n", -1));
        Assert.Equal(-1f, StorageManager.LoadFloat("f", -1f));

        // The int and the float share the key "k"; one DeleteKey has to clear it from both caches.
        StorageManager.SetInt("k", 2);
        StorageManager.SetFloat("k", 3f);
        StorageManager.DeleteKey("k");
        Assert.Equal(-1, StorageManager.LoadInt("k", -1));
        Assert.Equal(-1f, StorageManager.LoadFloat("k", -1f));
    }
}
