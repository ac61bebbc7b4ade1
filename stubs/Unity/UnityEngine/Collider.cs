// Stand-in for UnityEngine.Collider: the base of the shapes that Physics rays test, with world bounds.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// These bounds ignore enabled and the GameObject's active state. Unity returns an empty
        /// bounding box for a disabled collider or an inactive GameObject.
        /// </summary>
        public Bounds bounds => ComputeBounds();

        internal virtual Bounds ComputeBounds() => new Bounds(transform.position, Vector3.zero);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            if (RaycastShape(ray, out hitInfo) && hitInfo.distance <= maxDistance)
            {
                return true;
            }
            hitInfo = default;
            return false;
        }

        internal virtual bool RaycastShape(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            return false;
        }

        // World bounds of a local box, by its eight transformed corners.
        internal Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 half = size * 0.5f;
            Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                b.Encapsulate(m.MultiplyPoint3x4(center + corner));
            }
            return b;
        }

        // Hit with a local box in the transform's space (rotation and scale included); distances stay world distances.
        internal bool RaycastLocalBox(Ray ray, Vector3 center, Vector3 size, out RaycastHit hitInfo)
        {
            hitInfo = default;
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 origin = toLocal.MultiplyPoint3x4(ray.origin);
            Vector3 direction = toLocal.MultiplyVector(ray.direction);
            Vector3 lo = center - size * 0.5f;
            Vector3 hi = center + size * 0.5f;
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            int axis = -1;
            float side = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(direction[i]) < 1E-12f)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - origin[i]) / direction[i];
                float t2 = (hi[i] - origin[i]) / direction[i];
                float near = System.Math.Min(t1, t2);
                if (near > tMin)
                {
                    tMin = near;
                    axis = i;
                    side = t1 < t2 ? -1f : 1f;
                }
                tMax = System.Math.Min(tMax, System.Math.Max(t1, t2));
                if (tMax < tMin)
                {
                    return false;
                }
            }
            if (axis < 0)
            {
                // The ray starts inside the box: Unity reports no hit from within a collider.
                return false;
            }
            Vector3 localNormal = Vector3.zero;
            localNormal[axis] = side;
            // Normals go to world space by the inverse transpose.
            Vector3 normal = new Vector3(
                toLocal.m00 * localNormal.x + toLocal.m10 * localNormal.y + toLocal.m20 * localNormal.z,
                toLocal.m01 * localNormal.x + toLocal.m11 * localNormal.y + toLocal.m21 * localNormal.z,
                toLocal.m02 * localNormal.x + toLocal.m12 * localNormal.y + toLocal.m22 * localNormal.z).normalized;
            hitInfo = new RaycastHit(ray.GetPoint(tMin), normal, tMin, this);
            return true;
        }
    }
}
