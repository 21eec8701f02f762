// Stand-in for Unity's LocalizedString (UnityEngine.Localization): a table and an entry, read from the selected locale.
using System;
using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization
{
    /// <summary>Serializable, so Instantiate gives a copy its own instance.</summary>
    [Serializable]
    public class LocalizedString
    {
        [SerializeField] private string table;
        [SerializeField] private string entry;

        public LocalizedString()
        {
        }

        public LocalizedString(string table, string entry)
        {
            this.table = table;
            this.entry = entry;
        }

        public string Table => table;

        /// <summary>True when no table or no entry is set.</summary>
        public bool IsEmpty => string.IsNullOrEmpty(table) || string.IsNullOrEmpty(entry);

        /// <summary>The selected locale's text of the entry, or a "No translation found" message.</summary>
        public string GetLocalizedString()
        {
            return LocalizationSettings.TryGetText(table, entry, out string text)
                ? text
                : $"No translation found for '{entry}' in {table}";
        }

        /// <summary>Done at once: Succeeded with the text, or Failed with a null result when it is missing.</summary>
        public AsyncOperationHandle<string> GetLocalizedStringAsync()
        {
            return LocalizationSettings.TryGetText(table, entry, out string text)
                ? new AsyncOperationHandle<string>(text, AsyncOperationStatus.Succeeded)
                : new AsyncOperationHandle<string>(null, AsyncOperationStatus.Failed);
        }
    }
}
