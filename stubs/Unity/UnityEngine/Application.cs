// Stand-in for UnityEngine.Application: data paths under MPE_DATA, the game's version, platform facts and a quit request the player reads.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static Application()
        {
            EngineLoop.Resetting += () =>
            {
                QuitRequested = false;
                OpenedUrls.Clear();
            };
        }

        public static string persistentDataPath
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("MPE_DATA");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Path.GetTempPath(), "mpe-data");
                }
                string path = Path.Combine(Path.GetFullPath(root), "MyPlanetEarth");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "MyPlanetEarth_Data");

        // The game's release (Major.Minor.Build), the one that Config.GameConfigVersion names.
        public static string version => "1.22.0";

        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static bool isMobilePlatform => false;

        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        // Player/tests: set once the game calls Quit (OnApplicationQuit is sent then); the player ends its frame loop on it.
        public static bool QuitRequested { get; set; }

        // Player/tests: every URL that the game asked to open.
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void Quit()
        {
            if (!QuitRequested)
            {
                QuitRequested = true;
                EngineLoop.Quit();
            }
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("[OpenURL] " + url);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }
}
