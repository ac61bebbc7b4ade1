using UnityEngine;

namespace Alvario.MyPlanetEarth.Utility
{
    /// <summary>
    /// Provides utility methods for applying rich text formatting to strings.
    /// Includes functionality for setting text colors and bold styling using Unity's rich text markup.
    /// </summary>
    public static class RichTextUtility
    {
        public static string SetColor(this string text, Color color)
        {
            if (color.a <= 0.0001f)
            {
                return text;
            }

            return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + text + "</color>";
        }

        public static string SetColor<T>(T input, Color color) where T : struct
        {
            return SetColor(input.ToString(), color);
        }

        public static string SetBold(this string text)
        {
            return "<b>" + text + "</b>";
        }
    }
}
