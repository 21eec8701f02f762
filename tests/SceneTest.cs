using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from an unloaded scene, a clean StorageManager cache and a PlayerPrefs folder of its own.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> logs = new List<string>();
    protected readonly List<string> errors = new List<string>();

    protected SceneTest()
    {
        Engine.Unload();
        StorageManager.ClearCache();
        PlayerPrefs.Folder = prefsFolder;
        Application.logMessageReceived += OnLog;
    }

    private void OnLog(string text, string stackTrace, LogType type)
    {
        logs.Add(text);
        if (type == LogType.Error || type == LogType.Exception) errors.Add(text);
    }

    /// <summary>A new start: the memory cache goes, PlayerPrefs reads its file back.</summary>
    protected void Restart()
    {
        Engine.Unload();
        StorageManager.ClearCache();
        PlayerPrefs.Folder = prefsFolder;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.Unload();
        if (Directory.Exists(prefsFolder)) Directory.Delete(prefsFolder, true);
    }
}
