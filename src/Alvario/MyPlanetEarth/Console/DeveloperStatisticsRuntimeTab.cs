/*
 * Fills a statistics tab with runtime figures, using the base class's UpdateStatisticsEntry for
 * every entry. SetupTab fills all the live entries once and adds the CPU and GPU names, which are
 * only set there. UpdateTab refreshes FPS, longest frame, process count, game time and managed
 * memory each time it is called. The longest frame is kept in a field across calls, so its value
 * only grows.
 */
using UnityEngine;
using UnityEngine.Profiling;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Console
{
    public class DeveloperStatisticsRuntimeTab : DeveloperStatisticsTab
    {
        public const string STATISTICS_FPS = "FPS";
        public const string STATISTICS_LONGEST_FRAME = "Longest Frame";
        /// <summary>
        /// Several keys begin with a newline, which becomes part of the entry name passed to
        /// UpdateStatisticsEntry.
        /// </summary>
        public const string STATISTICS_MEMORY = "\nMemory";
        public const string STATISTICS_CPU = "CPU";
        public const string STATISTICS_GPU = "GPU";
        public const string STATISTICS_PROCESSES = "\nMPE Processes";
        public const string STATISTICS_GAMETIME = "\nGame Time (Ticks)";

        private float longestFrame = 0;

        public DeveloperStatisticsRuntimeTab(GameObject content) : base(content)
        {
        }

        public override void SetupTab()
        {
            UpdateTab();

            UpdateStatisticsEntry(STATISTICS_CPU, SystemInfo.processorType);
            UpdateStatisticsEntry(STATISTICS_GPU, SystemInfo.graphicsDeviceName);
        }

        public override void UpdateTab()
        {
            // Current FPS is the reciprocal of the last unscaled frame time, e.g. 0.02 s gives
            // "50". The average divides the frame count by Time.time, which is scaled time.
            float currentFps = 1.0f / Time.unscaledDeltaTime;
            float averageFps = Time.frameCount / Time.time;

            if (Time.unscaledDeltaTime > longestFrame)
                longestFrame = Time.unscaledDeltaTime;

            UpdateStatisticsEntry(STATISTICS_FPS, currentFps.ToString("0") + " (avg: " + averageFps.ToString("0") + ")");
            UpdateStatisticsEntry(STATISTICS_LONGEST_FRAME, ToMS(longestFrame));
            UpdateStatisticsEntry(STATISTICS_PROCESSES, GetProcessCount());
            UpdateStatisticsEntry(STATISTICS_GAMETIME, "" + GameManager.Instance.TotalGameTime);
            UpdateStatisticsEntry(STATISTICS_MEMORY, MakeMemoryText());
        }

        private string ToMS(float seconds)
        {
            // Truncates rather than rounds, e.g. 0.0337 s becomes "33ms".
            return ((int)(seconds * 1000)) + "ms";
        }

        private string MakeMemoryText()
        {
            // Bytes are converted to MiB and the "0MB" format rounds them, e.g. 52428800 bytes
            // shows as "50MB".
            var usedMemory = Profiler.GetMonoUsedSizeLong() / 1024f / 1024f;
            var allocatedMemory = Profiler.GetMonoHeapSizeLong() / 1024f / 1024f;

            return usedMemory.ToString("0MB") + " / " + allocatedMemory.ToString("0MB");
        }

        private string GetProcessCount()
        {
            return ProcessManager.Instance.GetProcessCount().ToString();
        }
    }
}
