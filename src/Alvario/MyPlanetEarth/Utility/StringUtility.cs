using System;

namespace Alvario.MyPlanetEarth.Utility
{
    /// <summary>
    /// Provides utility methods for string formatting and manipulation operations.
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// Formats a floating-point value representing seconds into a time string in the format "mm:ss".
        /// </summary>
        /// <param name="value">The time value in seconds to be formatted.</param>
        /// <returns>A string representing the time in minutes and seconds format (mm:ss).</returns>
        public static string FormatTimer(this float value)
        {
            TimeSpan ts = TimeSpan.FromSeconds(value);
            return ts.ToString(@"mm\:ss");
        }
    }
}
