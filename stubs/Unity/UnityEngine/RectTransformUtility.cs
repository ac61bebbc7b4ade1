// Stand-in for UnityEngine.RectTransformUtility: screen point to a rectangle's local point, by ray and plane maths.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam == null
                ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward)
                : cam.ScreenPointToRay(screenPoint);
            Vector3 normal = rect.rotation * Vector3.back;
            float facing = Vector3.Dot(normal, ray.direction);
            if (Mathf.Approximately(facing, 0f))
            {
                return false;
            }
            float distance = Vector3.Dot(normal, rect.position - ray.origin) / facing;
            if (distance <= 0f)
            {
                return false;
            }
            localPoint = rect.InverseTransformPoint(ray.GetPoint(distance));
            return true;
        }
    }
}
