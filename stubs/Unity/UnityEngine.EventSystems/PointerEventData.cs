// Stand-in for UnityEngine.EventSystems.PointerEventData: the position of one (left-button) pointer event (no raycast data).
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Camera pressEventCamera { get; set; }
    }
}
