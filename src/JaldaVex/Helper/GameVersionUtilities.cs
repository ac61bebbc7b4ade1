/*
 * Reads numeric parts of Application.version split on dots. A non-numeric part makes int.Parse
 * throw, and too few parts make the index throw. For 1.4.27, GetGameRelease returns 1.4.
 */
using UnityEngine;

namespace JaldaVex.Helper
{
    public static class GameVersionUtilities
    {
        public static int GetMajorRelease()
        {
            return int.Parse(Application.version.Split('.')[0]);
        }

        public static int GetMinorRelease()
        {
            return int.Parse(Application.version.Split('.')[1]);
        }

        public static int GetCurrentBuildNumber()
        {
            return int.Parse(Application.version.Split('.')[2]);
        }

        public static string GetGameRelease()
        {
            var split = Application.version.Split('.');
            return split[0] + "." + split[1];
        }
    }
}
