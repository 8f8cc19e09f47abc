// Plain stand-in for Unity's physics, written from this game's calls: axis-aligned box colliders,
// raycasts against them, bodies moved by their velocity, and a character controller on the plane y = 0
// that stops at solid colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class ControllerColliderHit
    {
        public Vector3 normal;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
    }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        Vector3 Size => new Vector3(radius * 2, height, radius * 2);
        /// <summary>
        /// A box of radius * 2 by height centred on the position, where Unity's controller is a
        /// capsule with a settable center offset.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position, Size);

        /// <summary>Sideways, each axis in turn stops at the face of a solid collider it would enter; the ground is the plane y = 0.</summary>
        public void Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            Vector3 end = start + Vector3.up * motion.y;
            isGrounded = end.y <= height / 2 + 1e-4f;
            if (isGrounded) end.y = height / 2;
            var solids = FindObjectsByType<Collider>(FindObjectsSortMode.None).Where(c => c != this && c.enabled && !c.isTrigger).Select(c => c.bounds).ToList();
            var walls = new List<Vector3>();
            foreach (var axis in new[] { Vector3.right, Vector3.forward })
            {
                float wanted = Vector3.Dot(motion, axis), move = wanted, side = Vector3.Dot(Size, axis) / 2;
                var here = new Bounds(end, Size - Vector3.one * 2e-4f);
                var swept = new Bounds(end + axis * move / 2, Size + axis * Mathf.Abs(move) - Vector3.one * 2e-4f);
                foreach (var b in solids.Where(b => swept.Intersects(b) && !here.Intersects(b)))
                    move = move > 0 ? Mathf.Min(move, Vector3.Dot(b.min - end, axis) - side) : Mathf.Max(move, Vector3.Dot(b.max - end, axis) + side);
                if (move != wanted) walls.Add(wanted > 0 ? -axis : axis);
                end += axis * move;
            }
            transform.position = end;
            velocity = Time.deltaTime > 0 ? (end - start) / Time.deltaTime : Vector3.zero;
            foreach (var normal in walls) gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { normal = normal });
            if (isGrounded) gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { normal = Vector3.up });
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);

        /// <summary>Slab test against every enabled collider; a ray that starts inside a collider does not hit it.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            direction = direction.normalized;
            float best = maxDistance;
            foreach (var c in Object.FindObjectsByType<Collider>(FindObjectsSortMode.None).Where(c => c.enabled))
            {
                Bounds b = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3; i++)
                {
                    float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
                    float d = i == 0 ? direction.x : i == 1 ? direction.y : direction.z;
                    float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
                    float hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                    if (Mathf.Abs(d) < 1e-8f) { miss |= o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (miss || near < 0 || near > far || near > best) continue;
                best = near;
                hitInfo = new RaycastHit { point = origin + direction * near, distance = near, collider = c };
            }
            return hitInfo.collider != null;
        }
    }
}
