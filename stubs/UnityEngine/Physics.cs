// Stand-in for Unity's engine (Physics, colliders, rigidbodies, rays, bounds): keep state, collide nothing.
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
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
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
