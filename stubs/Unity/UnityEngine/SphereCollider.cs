// Stand-in for UnityEngine.SphereCollider: a sphere (center, radius) scaled by the transform's largest scale axis.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        private Vector3 WorldCenter => transform.localToWorldMatrix.MultiplyPoint3x4(center);

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override Bounds ComputeBounds() => new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));

        internal override bool RaycastShape(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float q = oc.sqrMagnitude - r * r;
            if (q <= 0f)
            {
                // Origin inside the sphere: no hit, as in Unity.
                return false;
            }
            float disc = b * b - q;
            if (disc < 0f)
            {
                return false;
            }
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f)
            {
                return false;
            }
            Vector3 point = ray.GetPoint(t);
            hitInfo = new RaycastHit(point, (point - c).normalized, t, this);
            return true;
        }
    }
}
