namespace Alvario.MyPlanetEarth.Utility
{
    /// <summary>
    /// Provides utility methods for handling decimal number formatting and comparison.
    /// Includes methods for value truncation and significance checking with a precision threshold of 0.01.
    /// </summary>
    public static class DecimalUtility
    {
        public static float Truncate(this float baseValue)
        {
            return (float)System.Math.Round(baseValue, 2);
        }

        public static bool HasSignificance(this float value)
        {
            return UnityEngine.Mathf.Abs(value) > 0.01f - 0.000001f;
        }

        public static bool HasPositiveSignificance(this float value)
        {
            return value > 0.01f - 0.000001f;
        }

        public static string Format(this float value)
        {
            return Truncate(value).ToString("0.00");
        }
    }
}
