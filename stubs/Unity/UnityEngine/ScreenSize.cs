// Stand-in helper (not Unity API): the fixed screen size that Screen reports and Camera projects to.
namespace UnityEngine
{
    internal static class ScreenSize
    {
        public const int Width = 1920;
        public const int Height = 1080;
    }
}
