using System.Collections;
using UnityEngine;
using UnityEngine.Localization.Settings;

/// <summary>
/// Selects the saved language once localization is ready, and switches to the next language on request.
/// </summary>
public class LocaleManager : MonoBehaviour
{
    public static LocaleManager Instance;

    private const string localeKey = "locale_index";

    private void Awake()
    {
        if (Instance == null) Instance = this; else Destroy(gameObject);
    }

    public IEnumerator Initialize()
    {
        yield return LocalizationSettings.InitializationOperation;

        // No saved index keeps the default locale.
        var locales = LocalizationSettings.AvailableLocales.Locales;
        int saved = StorageManager.LoadInt(localeKey, -1);
        if (saved >= 0 && saved < locales.Count)
            LocalizationSettings.SelectedLocale = locales[saved];
    }

    public void LanguageChange()
    {
        var locales = LocalizationSettings.AvailableLocales.Locales;
        int next = (locales.IndexOf(LocalizationSettings.SelectedLocale) + 1) % locales.Count;
        LocalizationSettings.SelectedLocale = locales[next];
        StorageManager.SetInt(localeKey, next);
    }
}
