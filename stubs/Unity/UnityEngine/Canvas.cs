// Stand-in for UnityEngine.Canvas: render mode, camera, sorting and scale as state; nothing is drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }

        public float scaleFactor { get; set; } = 1f;

        public static void ForceUpdateCanvases()
        {
        }
    }
}
