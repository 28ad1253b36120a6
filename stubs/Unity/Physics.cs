// A plain stand-in for Unity's 2D physics: gravity and velocity, axis-aligned boxes that rest on solid colliders,
// trigger messages and the queries the scripts make. No rotation, forces or collisions between two bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min => center - size / 2;
        public Vector3 max => center + size / 2;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float linearVelocityX { get => linearVelocity.x; set => linearVelocity.x = value; }
        public float linearVelocityY { get => linearVelocity.y; set => linearVelocity.y = value; }
        public void WakeUp() { }
    }

    public abstract class Collider2D : Component
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset, size = new Vector2(1, 1);
        public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const float gravity = -9.81f, touching = 1e-4f;

        // The colliders of active objects whose layer bit the mask holds.
        static IEnumerable<Collider2D> Colliders(int layerMask = -1) =>
            Engine.objects.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0).SelectMany(g => g.components.OfType<Collider2D>()).ToList();

        // Boxes that only touch do not overlap.
        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x + touching < b.max.x && b.min.x + touching < a.max.x && a.min.y + touching < b.max.y && b.min.y + touching < a.max.y;

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => Colliders(layerMask).FirstOrDefault(c =>
        {
            Vector2 min = c.bounds.min, max = c.bounds.max;
            return Vector2.Distance(point, new Vector2(Math.Clamp(point.x, min.x, max.x), Math.Clamp(point.y, min.y, max.y))) <= radius;
        });

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle) =>
            Colliders().Where(c => Overlap(c.bounds, new Bounds(point, size))).ToArray();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            new RaycastHit2D { collider = Colliders(layerMask).FirstOrDefault(c => Crosses(c.bounds, origin, direction, distance)) };

        // Whether the segment from origin, distance along direction, meets the box (slab test).
        static bool Crosses(Bounds box, Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 min = box.min, max = box.max;
            float enter = 0, leave = distance / Vector2.Distance(direction, new Vector2(0, 0));
            for (int axis = 0; axis < 2; axis++)
            {
                if (direction[axis] == 0)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis]) return false;
                    continue;
                }
                float a = (min[axis] - origin[axis]) / direction[axis], b = (max[axis] - origin[axis]) / direction[axis];
                enter = Math.Max(enter, Math.Min(a, b));
                leave = Math.Min(leave, Math.Max(a, b));
            }
            return enter <= leave;
        }

        // One fixed step: bodies fall and move, stop on solid colliders (those of objects without a body), then triggers report what they overlap.
        internal static void Step(float deltaTime)
        {
            var all = Colliders();
            var solids = all.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (var body in all.Select(c => c.GetComponent<Rigidbody2D>()).Where(b => b != null).Distinct())
            {
                var box = body.GetComponent<Collider2D>();
                body.linearVelocityY += gravity * deltaTime;
                if (Move(body, box, new Vector3(body.linearVelocityX * deltaTime, 0), solids) != null) body.linearVelocityX = 0;
                var ground = Move(body, box, new Vector3(0, body.linearVelocityY * deltaTime), solids);
                if (ground != null)
                {
                    if (body.linearVelocityY < 0) body.transform.position += new Vector3(0, ground.bounds.max.y - box.bounds.min.y);
                    body.linearVelocityY = 0;
                }
            }
            foreach (var trigger in all.Where(c => c.isTrigger))
                foreach (var other in all.Where(c => c.gameObject != trigger.gameObject && Overlap(trigger.bounds, c.bounds)))
                    foreach (var behaviour in trigger.gameObject.components.OfType<MonoBehaviour>())
                        behaviour.Send("OnTriggerStay2D", other);
        }

        // Moves the body by one step, unless that sinks it into a solid: then it stays, and the solid is returned.
        static Collider2D Move(Rigidbody2D body, Collider2D box, Vector3 step, List<Collider2D> solids)
        {
            body.transform.position += step;
            var solid = solids.FirstOrDefault(s => Overlap(box.bounds, s.bounds));
            if (solid != null) body.transform.position -= step;
            return solid;
        }
    }
}
