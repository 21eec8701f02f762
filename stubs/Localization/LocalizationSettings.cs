// Stand-in for Unity's LocalizationSettings (UnityEngine.Localization.Settings): locales en and ru, string tables read from files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
    /// <summary>The available locales, in order.</summary>
    public sealed class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();
    }

    /// <summary>
    /// Static members only; it is a class rather than a static class so it can name the InitializationOperation's result.
    /// String tables: one file a table, Table.tsv, in one of the TablesPath folders; read on first use and kept.
    /// </summary>
    public sealed class LocalizationSettings
    {
        private static readonly LocalizationSettings settings = new LocalizationSettings();

        // Table name -> entry -> locale code -> text; a null table is one no folder holds.
        private static readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> tables =
            new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

        private static string tablesPath;
        private static AsyncOperationHandle<LocalizationSettings> initialization;
        private static LocalesProvider availableLocales = MakeLocales();
        private static Locale selectedLocale = availableLocales.Locales[0];

        private LocalizationSettings()
        {
        }

        /// <summary>Host setting: the folders the table files are read from, separated by Path.PathSeparator; the first folder holding a table wins.</summary>
        public static string TablesPath
        {
            get => tablesPath;
            set
            {
                tablesPath = value;
                tables.Clear();
            }
        }

        /// <summary>Done once the tables folders have been looked at; nothing is loaded ahead, so it is done at once.</summary>
        public static AsyncOperationHandle<LocalizationSettings> InitializationOperation
        {
            get
            {
                if (initialization == null)
                {
                    initialization = new AsyncOperationHandle<LocalizationSettings>();
                    foreach (string folder in Folders())
                    {
                        if (!Directory.Exists(folder)) Debug.LogWarning($"Localization: no tables folder {folder}");
                    }
                    initialization.Complete(settings, AsyncOperationStatus.Succeeded);
                }
                return initialization;
            }
        }

        public static LocalesProvider AvailableLocales => availableLocales;

        public static Locale SelectedLocale
        {
            get => selectedLocale;
            set => selectedLocale = value;
        }

        /// <summary>The engine's unload: cached tables forgotten, the first locale selected, a fresh InitializationOperation.</summary>
        internal static void Reset()
        {
            tables.Clear();
            initialization = null;
            availableLocales = MakeLocales();
            selectedLocale = availableLocales.Locales[0];
        }

        /// <summary>The selected locale's text of an entry; false when the table, the entry or its text is missing.</summary>
        internal static bool TryGetText(string table, string entry, out string text)
        {
            text = null;
            if (string.IsNullOrEmpty(table) || string.IsNullOrEmpty(entry) || selectedLocale == null) return false;
            Dictionary<string, Dictionary<string, string>> rows = GetTable(table);
            if (rows == null || !rows.TryGetValue(entry, out Dictionary<string, string> texts)) return false;
            return texts.TryGetValue(selectedLocale.Identifier.Code, out text) && !string.IsNullOrEmpty(text);
        }

        private static LocalesProvider MakeLocales()
        {
            LocalesProvider provider = new LocalesProvider();
            provider.Locales.Add(new Locale("en", "English"));
            provider.Locales.Add(new Locale("ru", "Russian"));
            return provider;
        }

        private static IEnumerable<string> Folders()
        {
            if (string.IsNullOrEmpty(tablesPath)) yield break;
            foreach (string folder in tablesPath.Split(Path.PathSeparator))
            {
                if (folder.Length > 0) yield return folder;
            }
        }

        private static Dictionary<string, Dictionary<string, string>> GetTable(string table)
        {
            if (tables.TryGetValue(table, out Dictionary<string, Dictionary<string, string>> rows)) return rows;
            rows = null;
            foreach (string folder in Folders())
            {
                string file = Path.Combine(folder, table + ".tsv");
                if (File.Exists(file))
                {
                    rows = ReadTable(file);
                    break;
                }
            }
            tables[table] = rows;
            return rows;
        }

        /// <summary>
        /// UTF-8, tab-separated. The first row is "key" and the locale codes; each next row an entry and its texts.
        /// Empty lines are skipped; \n in a cell is a newline.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> ReadTable(string file)
        {
            Dictionary<string, Dictionary<string, string>> rows = new Dictionary<string, Dictionary<string, string>>();
            string[] codes = null;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                if (line.Trim().Length == 0) continue;
                string[] cells = line.Split('\t');
                if (codes == null)
                {
                    codes = new string[cells.Length];
                    for (int i = 0; i < cells.Length; i++) codes[i] = cells[i].Trim();
                    continue;
                }
                Dictionary<string, string> texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 1; i < cells.Length && i < codes.Length; i++)
                {
                    texts[codes[i]] = cells[i].Replace("\\n", "\n");
                }
                rows[cells[0].Trim()] = texts;
            }
            return rows;
        }
    }
}
