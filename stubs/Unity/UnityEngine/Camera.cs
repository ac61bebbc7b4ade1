// Stand-in for UnityEngine.Camera: perspective projection onto the screen (Screen.width x height), no rendering.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public float orthographicSize { get; set; } = 5f;

        public float nearClipPlane { get; set; } = 0.3f;

        public int pixelWidth => Screen.width;

        public int pixelHeight => Screen.height;

        public float aspect => (float)pixelWidth / pixelHeight;

        // The first enabled camera tagged MainCamera (null if none, as in Unity).
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float HalfHeightAt(float depth) => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;

        // Screen pixel (x, y) at depth z in front of the camera, in the camera's own axes.
        private Vector3 ScreenToCamera(Vector3 p)
        {
            float halfHeight = HalfHeightAt(p.z);
            return new Vector3((2f * p.x / pixelWidth - 1f) * halfHeight * aspect, (2f * p.y / pixelHeight - 1f) * halfHeight, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ScreenToCamera(position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeightAt(c.z);
            return new Vector3((c.x / (halfHeight * aspect) + 1f) * 0.5f * pixelWidth, (c.y / halfHeight + 1f) * 0.5f * pixelHeight, c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        // The ray starts on the near plane and spreads from the camera's position.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }
    }
}
