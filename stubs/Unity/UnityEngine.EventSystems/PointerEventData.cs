// Stand-in for UnityEngine.EventSystems.PointerEventData: the position and button of one pointer event (no raycast data).
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public InputButton button { get; set; }

        public Camera pressEventCamera { get; set; }
    }
}
