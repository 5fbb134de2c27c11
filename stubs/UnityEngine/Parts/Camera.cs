// Stand-in for Unity's engine (UnityEngine): Camera (with plain screen/world conversions), Canvas and
// RectTransformUtility. Nothing is rendered. Not Unity's code.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private float cameraFov = 60f;
        private float cameraNear = 0.3f;
        private float cameraFar = 1000f;
        private float cameraOrthoSize = 5f;
        private Rect cameraRect = new Rect(0f, 0f, 1f, 1f);

        // The first enabled Camera on an active object tagged "MainCamera", as in Unity; null if none.
        public static Camera main
        {
            get
            {
                GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
                if (tagged == null) return null;
                foreach (GameObject go in tagged)
                {
                    if (go == null || !go.activeInHierarchy) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        public float fieldOfView { get { return cameraFov; } set { cameraFov = value; } }

        public float nearClipPlane { get { return cameraNear; } set { cameraNear = value; } }

        public float farClipPlane { get { return cameraFar; } set { cameraFar = value; } }

        public float orthographicSize { get { return cameraOrthoSize; } set { cameraOrthoSize = value; } }

        public bool orthographic { get; set; }

        public float depth { get; set; }

        public Rect rect { get { return cameraRect; } set { cameraRect = value; } }

        // The conversions below use one plain mapping for every camera, orthographic or not: the screen's
        // centre is the camera's position, the screen's height spans 2 * orthographicSize world units, and a
        // screen point's z is its distance in front of the camera along world z. Rotation is ignored.
        // The two directions are exact inverses.
        private float UnitsPerPixel
        {
            get
            {
                float h = Screen.height > 0 ? Screen.height : 1;
                return 2f * cameraOrthoSize / h;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float upp = UnitsPerPixel;
            return new Vector3(c.x + (position.x - Screen.width * 0.5f) * upp,
                               c.y + (position.y - Screen.height * 0.5f) * upp,
                               c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float upp = UnitsPerPixel;
            return new Vector3((position.x - c.x) / upp + Screen.width * 0.5f,
                               (position.y - c.y) / upp + Screen.height * 0.5f,
                               position.z - c.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            float w = Screen.width > 0 ? Screen.width : 1;
            float h = Screen.height > 0 ? Screen.height : 1;
            return new Vector3(s.x / w, s.y / h, s.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        // From the screen point on the near plane, straight ahead along world z.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, cameraNear));
            return new Ray(origin, Vector3.forward);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class RectTransformUtility
    {
        // Without a camera the world point is already in screen space (an overlay canvas).
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }
    }
}
