// Stand-in for UnityEngine.EventSystems.BaseEventData: the base of the events that EventSystem sends.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
