// Stand-in for the Unity engine's Application, PlayerPrefs and Debug. The data folder is named by
// the environment variable GAME_DATA_PATH, else it is "data" under the working folder; PlayerPrefs
// are kept in a file there. Logs go to standard error, as a player's log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        /// <summary>
        /// Always Android here; in Unity it is the platform the player runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "data" : path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            // Only logs; Unity opens the address.
            Debug.Log("Application.OpenURL " + url);
        }
    }

    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, int> Read()
        {
            var values = new Dictionary<string, int>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int split = line.LastIndexOf('=');
                    values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
                }
            }
            return values;
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            var lines = new List<string>();
            foreach (var pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            // Written to the file at once; Unity keeps values in memory until PlayerPrefs.Save or
            // quit.
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }
}
