// Stand-in for UnityEngine.Camera: keeps its settings and computes the real perspective or orthographic
// projection from its transform, its viewport rect and the Screen size; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture { get; set; }

        Rect viewport = new Rect(0f, 0f, 1f, 1f);

        // The normalized viewport rectangle, clamped to 0..1 as Unity does.
        public Rect rect
        {
            get { return viewport; }
            set
            {
                float xMin = Mathf.Clamp01(value.x), yMin = Mathf.Clamp01(value.y);
                float xMax = Mathf.Clamp01(value.x + value.width), yMax = Mathf.Clamp01(value.y + value.height);
                viewport = new Rect(xMin, yMin, Mathf.Max(0f, xMax - xMin), Mathf.Max(0f, yMax - yMin));
            }
        }

        float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public Rect pixelRect
        {
            get
            {
                return new Rect(viewport.x * TargetWidth, viewport.y * TargetHeight,
                    viewport.width * TargetWidth, viewport.height * TargetHeight);
            }
        }

        public int pixelWidth { get { return (int)(viewport.width * TargetWidth); } }
        public int pixelHeight { get { return (int)(viewport.height * TargetHeight); } }
        /// <summary>
        /// Here the aspect is always derived from the pixel size; Unity's camera also lets aspect
        /// be set, which this stub does not.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var cam in FindObjectsOfType<Camera>())
                {
                    if (cam.enabled && cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        // The camera being rendered; outside rendering, the one set by SetupCurrent.
        public static Camera current { get; private set; }

        public static void SetupCurrent(Camera cur) { current = cur; }

        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (var cam in FindObjectsOfType<Camera>())
                {
                    if (cam.enabled)
                    {
                        list.Add(cam);
                    }
                }
                return list.ToArray();
            }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        // Camera space: origin at the camera, z along its forward axis, scale ignored.
        Vector3 ToCameraSpace(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        Vector3 FromCameraSpace(Vector3 local)
        {
            return transform.position + transform.rotation * local;
        }

        // Half the size of the view at distance 1 (perspective) or at any distance (orthographic).
        float HalfHeightAt(float distance)
        {
            if (orthographic)
            {
                return orthographicSize;
            }
            return distance * (float)System.Math.Tan(fieldOfView * 0.5f * System.Math.PI / 180.0);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = ToCameraSpace(position);
            float halfH = HalfHeightAt(local.z);
            float halfW = halfH * aspect;
            float vx = halfW == 0f ? 0.5f : 0.5f + local.x / (2f * halfW);
            float vy = halfH == 0f ? 0.5f : 0.5f + local.y / (2f * halfH);
            return new Vector3(vx, vy, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeightAt(position.z);
            float halfW = halfH * aspect;
            var local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
            return FromCameraSpace(local);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect px = pixelRect;
            return new Vector3(px.x + position.x * px.width, px.y + position.y * px.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect px = pixelRect;
            float vx = px.width == 0f ? 0f : (position.x - px.x) / px.width;
            float vy = px.height == 0f ? 0f : (position.y - px.y) / px.height;
            return new Vector3(vx, vy, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        // The ray starts on the near plane; for perspective it points away from the camera position.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : (origin - transform.position).normalized;
            return new Ray(origin, direction);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}
