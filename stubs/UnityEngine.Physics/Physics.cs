// Plain stand-in for Unity's physics queries, written for this project: colliders are boxes, rays are the only query, no simulation.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // The collider's box in its object's space; false for shapes the stand-in does not hit.
        protected virtual bool Box(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
            return true;
        }

        /// <summary>
        /// Computed even when the collider is disabled or its object inactive, unlike Unity, which
        /// gives an empty box then.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                if (!Box(out Vector3 center, out Vector3 size))
                    return new Bounds(transform.position, Vector3.zero);
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var p = transform.position + transform.rotation * Vector3.Scale(corner, transform.lossyScale);
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return enabled && gameObject.activeInHierarchy && Intersect(ray, maxDistance, ref hitInfo);
        }

        // Slab test in the box's own space; the ray parameter stays the world distance because the map is affine.
        internal bool Intersect(Ray ray, float maxDistance, ref RaycastHit hit)
        {
            if (!Box(out Vector3 center, out Vector3 size))
                return false;
            var scale = transform.lossyScale;
            var inverse = Quaternion.Inverse(transform.rotation);
            var dir = ray.direction.normalized;
            var o = Divide(inverse * (ray.origin - transform.position), scale) - center;
            var d = Divide(inverse * dir, scale);
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float half = At(size, i) * 0.5f, oi = At(o, i), di = At(d, i);
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < -half || oi > half)
                        return false;
                    continue;
                }
                float t1 = (-half - oi) / di, t2 = (half - oi) / di;
                if (t1 > t2)
                    (t1, t2) = (t2, t1);
                if (t1 > enter)
                {
                    enter = t1;
                    axis = i;
                }
                exit = Mathf.Min(exit, t2);
            }
            // A ray starting inside the box does not hit it, as with the engine's solid colliders.
            if (enter > exit || enter < 0f || enter > maxDistance)
                return false;
            float sign = At(d, axis) > 0f ? -1f : 1f;
            var n = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            var local = o + d * enter;
            hit.point = ray.origin + dir * enter;
            hit.normal = (transform.rotation * Divide(n, scale)).normalized;
            hit.distance = enter;
            hit.collider = this;
            // The lightmap coordinate here is where the hit falls across the box's local x and z,
            // scaled to 0 to 1. For example, a hit at local x = 0.25 on a unit box gives u = 0.25
            // / 1 + 0.5 = 0.75. Unity reads it from the mesh's lightmap UVs instead.
            hit.lightmapCoord = new Vector2(local.x / size.x + 0.5f, local.z / size.z + 0.5f);
            return true;
        }

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        static Vector3 Divide(Vector3 v, Vector3 s) => new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
    }

    // Non-Unity: the box shape that BoxCollider has and MeshCollider is taken as.
    public abstract class BoxShapedCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        protected override bool Box(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
            return true;
        }
    }

    public class BoxCollider : BoxShapedCollider
    {
    }

    // Taken as a box: non-Unity center and size fields, a unit box by default.
    public class MeshCollider : BoxShapedCollider
    {
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Vector2 lightmapCoord;
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(ray, out _, maxDistance, layerMask);

        // Nearest hit over every enabled collider on an active object whose layer is in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            if (ray.direction == Vector3.zero)
                return false;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy || (layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                var hit = default(RaycastHit);
                if (collider.Intersect(ray, found ? hitInfo.distance : maxDistance, ref hit))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }
}
