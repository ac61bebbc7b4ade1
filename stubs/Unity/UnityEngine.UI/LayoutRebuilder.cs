// Stand-in for UnityEngine.UI.LayoutRebuilder: there is no layout to rebuild, so rebuilding does nothing.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
