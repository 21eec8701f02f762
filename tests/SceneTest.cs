using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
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

    protected GameScene scene;

    /// <summary>The start's own scene, with the tests' string tables beside the game's, run until the game is ready.</summary>
    protected GameScene StartGame(bool withLocaleManager = true)
    {
        scene = GameScene.Build(withLocaleManager);
        LocalizationSettings.TablesPath += Path.PathSeparator + Path.Combine(GameScene.DataFolder, "..", "..", "tests", "Data");
        Engine.Run(0.5f);
        return scene;
    }

    /// <summary>A dialogue of lines from one of the tests' tables, built inactive, filled, then activated.</summary>
    protected static Dialogue MakeDialogue(string table, string name, params string[] entries)
    {
        GameObject go = GameScene.Inactive(name);
        Dialogue dialogue = go.AddComponent<Dialogue>();
        dialogue.lines = Array.ConvertAll(entries, entry => new Dialogue.DialogueLine
        {
            localizedText = new LocalizedString(table, entry), textSpeed = 0.2f, holdTime = 0.1f, fadeOutTime = 0.1f
        });
        go.SetActive(true);
        return dialogue;
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds; says whether it held.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds = 30f)
    {
        for (float t = 0f; t < seconds; t += 1f / 60f)
        {
            if (condition()) return true;
            Engine.Frame(1f / 60f);
        }
        return condition();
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
