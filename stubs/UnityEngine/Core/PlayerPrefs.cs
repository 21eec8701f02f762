// Stand-in for Unity's PlayerPrefs (UnityEngine): values in memory, Save writes them to a file that the next start reads back.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string folder = Directory.GetCurrentDirectory();

        /// <summary>The host's setting: where the file lives. Setting it reads that folder's file, as a new start does.</summary>
        public static string Folder
        {
            get => folder;
            set
            {
                folder = value;
                values.Clear();
                string path = Path.Combine(folder, FileName);
                if (!File.Exists(path)) return;
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    values[parts[1]] = parts[0] == "i" ? int.Parse(parts[2], CultureInfo.InvariantCulture) : (object)float.Parse(parts[2], CultureInfo.InvariantCulture);
                }
            }
        }

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void SetFloat(string key, float value) => values[key] = value;

        public static void DeleteKey(string key) => values.Remove(key);

        /// <summary>
        /// This stub writes the values as a tab-separated text file in Folder, and only when Save
        /// is called. Unity keeps them in platform storage, such as the Windows registry, and also
        /// saves on quit.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(folder);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string kind = pair.Value is int ? "i" : "f";
                lines.Add(kind + "\t" + pair.Key + "\t" + ((System.IFormattable)pair.Value).ToString(null, CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(Path.Combine(folder, FileName), lines);
        }
    }
}
