// Stand-in for Unity's engine (Physics, colliders, rigidbodies, rays, bounds): keep state; a ray hits box colliders' bounds, nothing else collides.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
    }

    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        // The nearest box collider of the mask's layers that the ray enters (its axis-aligned bounds); nothing else collides.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            var dir = direction.normalized;
            float[] os = { origin.x, origin.y, origin.z }, ds = { dir.x, dir.y, dir.z };
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || !box.gameObject.activeInHierarchy || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Bounds b = box.bounds;
                float[] cs = { b.center.x, b.center.y, b.center.z }, ss = { b.size.x, b.size.y, b.size.z };
                // near starts at 0, so a box that already contains the origin is hit at distance 0
                // with the origin as its point; Unity's Raycast does not report a collider that
                // the ray starts inside.
                float near = 0f, far = best;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float o = os[a], d = ds[a], lo = cs[a] - ss[a] / 2f, hi = cs[a] + ss[a] / 2f;
                    if (Mathf.Abs(d) < 1e-6f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                    miss = near > far;
                }
                if (miss) continue;
                best = near;
                hitInfo = new RaycastHit { point = origin + dir * near, collider = box };
            }
            return hitInfo.collider != null;
        }
        /// <summary>
        /// This stub always returns an empty array, whatever the ray crosses; Unity's RaycastAll
        /// returns every collider hit.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => new RaycastHit[0];
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Vector3 center { get; set; }
        protected virtual Vector3 LocalSize => Vector3.zero;
        // Axis-aligned in world space from the collider's centre and size, ignoring rotation.
        public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, LocalSize));
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        protected override Vector3 LocalSize => size;
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
    }

    // Moves by the motion asked for: there is nothing to collide with.
    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        protected override Vector3 LocalSize => new Vector3(radius * 2f, height, radius * 2f);
        public CollisionFlags Move(Vector3 motion) { transform.position += motion; return CollisionFlags.None; }
    }

    [System.Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
}
