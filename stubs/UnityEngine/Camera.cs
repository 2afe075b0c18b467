// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Camera. It renders nothing;
// it keeps its settings and maps points between the world, the viewport (0..1 over the camera's rect)
// and the screen (pixels, Screen.width x Screen.height) with a plain perspective projection from its
// transform (depth = distance along the camera's forward).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float NearClip = 0.3f;

        float _aspect = -1f;

        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        /// <summary>Where the camera draws on the screen, in 0..1 of the screen.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera on an active GameObject tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>Every enabled camera on an active GameObject.</summary>
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
                return list.ToArray();
            }
        }

        /// <summary>Width over height: the camera's pixel rect unless set.</summary>
        public float aspect
        {
            get
            {
                if (_aspect > 0f) return _aspect;
                float w = Screen.width * rect.width, h = Screen.height * rect.height;
                return (w > 0f && h > 0f) ? w / h : 1f;
            }
            set { _aspect = value; }
        }

        float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        Vector3 ScreenToViewport(Vector3 p)
        {
            float sw = Math.Max(1, Screen.width), sh = Math.Max(1, Screen.height);
            float rw = rect.width != 0f ? rect.width : 1f, rh = rect.height != 0f ? rect.height : 1f;
            return new Vector3((p.x / sw - rect.min.x) / rw, (p.y / sh - rect.min.y) / rh, p.z);
        }

        Vector3 ViewportToScreen(Vector3 v)
        {
            return new Vector3((rect.min.x + v.x * rect.width) * Screen.width, (rect.min.y + v.y * rect.height) * Screen.height, v.z);
        }

        // Direction in camera space through a viewport point, scaled so that its z is 1.
        Vector3 ViewportDirection(Vector3 v)
        {
            float t = TanHalfFov;
            return new Vector3((v.x * 2f - 1f) * t * aspect, (v.y * 2f - 1f) * t, 1f);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = local.z;
            float t = TanHalfFov;
            float d = Math.Abs(depth) > 1e-6f ? depth : 1e-6f;
            return new Vector3(0.5f + local.x / (d * t * aspect) * 0.5f, 0.5f + local.y / (d * t) * 0.5f, depth);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreen(WorldToViewportPoint(position)); }

        /// <summary>The world point at the viewport point, position.z in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewportDirection(position) * position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewport(position)); }

        /// <summary>The ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 dir = transform.rotation * ViewportDirection(ScreenToViewport(position));
            return new Ray(transform.position + dir * NearClip, dir);
        }
    }
}
