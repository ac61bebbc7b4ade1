// Stand-in for UnityEngine.BoxCollider: a box (center, size) in its transform's space, rotation and scale included.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds ComputeBounds() => LocalBoxToWorld(center, size);

        internal override bool RaycastShape(Ray ray, out RaycastHit hitInfo) => RaycastLocalBox(ray, center, size, out hitInfo);
    }
}
