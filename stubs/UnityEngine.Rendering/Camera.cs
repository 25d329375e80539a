// Plain stand-in for Unity's Camera and Screen, written for this project: real projection maths, nothing drawn.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Settable here; Unity's Screen.width and height are read-only and come from the display.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float depth;
        public RenderTexture targetTexture;
        [SerializeField]
        float fixedAspect;

        // Non-Unity: how many times Render / RenderWithShader ran.
        public int RenderCount;

        // The first enabled Camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                        return cam;
                }
                return null;
            }
        }

        // The screen's ratio unless set.
        public float aspect
        {
            get => fixedAspect > 0f ? fixedAspect : (float)Screen.width / Screen.height;
            set => fixedAspect = value;
        }

        /// <summary>
        /// Always the screen size, even with a targetTexture set; Unity uses the target texture's
        /// size then.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public void Render() => RenderCount++;
        public void RenderWithShader(Shader shader, string replacementTag) => RenderCount++;

        // Half extents of the view at camera-space depth z.
        Vector2 Half(float z)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }

        Vector3 ToWorld(Vector3 local) => transform.position + transform.rotation * local;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var half = Half(v.z);
            return ToWorld(new Vector3((2f * v.x - 1f) * half.x, (2f * v.y - 1f) * half.y, v.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var half = Half(local.z);
            return new Vector3(local.x / half.x * 0.5f + 0.5f, local.y / half.y * 0.5f + 0.5f, local.z);
        }

        public Ray ViewportPointToRay(Vector3 v)
        {
            var origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            var dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, dir.normalized);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
    }
}
