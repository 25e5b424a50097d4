// Stand-in for Unity's Application: the save folder, the project's Assets folder and its StreamingAssets, and opening a URL (logged, not opened).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataFolder;

        public static string persistentDataPath { get; set; } = Path.GetFullPath("save");

        // src/Assets of this project: the first folder above the program (or else above the working folder) that holds it.
        public static string dataPath => dataFolder ??= Find(AppContext.BaseDirectory) ?? Find(Directory.GetCurrentDirectory()) ?? Path.GetFullPath(Path.Combine("src", "Assets"));

        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        static string Find(string start)
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "src", "Assets"))) return Path.Combine(d.FullName, "src", "Assets");
            return null;
        }

        public static string lastOpenedURL { get; private set; }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("OpenURL: " + url);
        }
    }
}
