// Stand-in for UnityEngine.Screen and QualitySettings: a window of the display's size (ScreenSize) until a resolution is set, display settings kept as state.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => currentResolution.width;

        public static int height => currentResolution.height;

        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution { get; private set; } = new Resolution { width = ScreenSize.Width, height = ScreenSize.Height };

        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 }
        };

        // The window takes the resolution; cameras project onto it.
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class QualitySettings
    {
        private static int level = 3;

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int vSyncCount { get; set; } = 1;

        public static int antiAliasing { get; set; }

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }
}
