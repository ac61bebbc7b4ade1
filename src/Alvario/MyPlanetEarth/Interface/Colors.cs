/*
 * Static palette helpers: each getter builds a fixed RGB color with a caller-chosen alpha that
 * defaults to fully opaque, and Alpha copies any color with only its alpha replaced.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface {
    public static class Colors {
        public static Color GetEcologyColor(float a = 1f) => new Color(0f, 1f, 0.65f, a);

        public static Color GetSocialColor(float a = 1f) => new Color(0.898f, 0.541f, 0f, a);

        public static Color GetEconomyColor(float a = 1f) => new Color(0.07f, 0.384f, 0.654f, a);

        public static Color GetPositiveColor(float a = 1f) => new Color(0f, 0.752f, 0.866f, a);

        public static Color GetNegativeColor(float a = 1f) => new Color(0.909f, 0f, 0f, a);

        public static Color GetActivatedColor(float a = 1f) => new Color(1f, 1f, 1f, a);
        
        public static Color GetDeactivatedColor(float a = 1f) => new Color(0.3f, 0.3f, 0.3f, a);
        
        /// <summary>
        /// Extension method, so callers can write someColor.Alpha(0.5f); the source color is a
        /// struct and stays unchanged.
        /// </summary>
        public static Color Alpha(this Color color, float alpha) {
            return new Color(color.r, color.g, color.b, alpha);
        }
    }
}
