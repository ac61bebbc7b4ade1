// Stand-in for UnityEngine.EventSystems.RaycastResult: the object that a UI raycast hit.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
