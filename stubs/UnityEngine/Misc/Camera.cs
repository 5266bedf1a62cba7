// Stand-in for Unity's Camera and Screen: a portrait phone screen (1080x1920 by default) and orthographic cameras
// whose screen/viewport/world mappings are the plain orthographic ones, from the camera's position and rotation.

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public static class SleepTimeout
    {
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        private static int _width = 1080;
        private static int _height = 1920;

        static Screen()
        {
            // Restores the defaults whenever Engine.Resetting fires; Unity's Screen has no such
            // reset and reports the real display size, which here stays 1080x1920.
            Engine.Resetting += () =>
            {
                _width = 1080;
                _height = 1920;
                orientation = ScreenOrientation.Portrait;
                sleepTimeout = SleepTimeout.SystemSetting;
            };
        }

        public static int width
        {
            get { return _width; }
        }

        public static int height
        {
            get { return _height; }
        }
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The first enabled camera tagged "MainCamera", as in Unity (null when the scene has none).
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return (int)(Screen.width * rect.width); }
        }

        public int pixelHeight
        {
            get { return (int)(Screen.height * rect.height); }
        }

        /// <summary>
        /// Read-only here: it is always the pixel width over the pixel height, or 1 when the height
        /// is 0. Unity's Camera.aspect can also be set to override that ratio.
        /// </summary>
        public float aspect
        {
            get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
        }

        // Viewport (0..1, z = distance from the camera) to world: the view volume's half height is orthographicSize.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x * 2f - 1f) * orthographicSize * aspect, (position.y * 2f - 1f) * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = orthographicSize != 0f ? orthographicSize : 1f;
            return new Vector3((local.x / (h * aspect) + 1f) * 0.5f, (local.y / h + 1f) * 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3((position.x - rect.x * Screen.width) / pixelWidth, (position.y - rect.y * Screen.height) / pixelHeight, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth + rect.x * Screen.width, position.y * pixelHeight + rect.y * Screen.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }
    }
}
