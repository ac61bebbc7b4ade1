// Stand-in for UnityEngine.GUILayout: immediate-mode GUI; headless nothing is drawn, so a button is never pressed.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return false;
        }
    }
}
