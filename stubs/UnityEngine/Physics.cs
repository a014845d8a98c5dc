// Stand-in for Unity's 2D physics (UnityEngine): bodies fall, rest on top of solid boxes and
// send trigger messages; no rotation, no collision response between bodies.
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

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size => Vector2.zero;

        internal (float left, float right, float bottom, float top) Box()
        {
            var p = transform.position;
            float sx = 1, sy = 1;
            for (var t = transform; t != null; t = t.parent) { sx *= Math.Abs(t.localScale.x); sy *= Math.Abs(t.localScale.y); }
            float cx = p.x + offset.x * sx, cy = p.y + offset.y * sy, hx = Size.x * sx / 2, hy = Size.y * sy / 2;
            return (cx - hx, cx + hx, cy - hy, cy + hy);
        }

        internal bool Overlaps(Collider2D other)
        {
            var a = Box(); var b = other.Box();
            return a.left < b.right && b.left < a.right && a.bottom < b.top && b.bottom < a.top;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders().FirstOrDefault(c =>
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
                var b = c.Box();
                float dx = point.x - Mathf.Clamp(point.x, b.left, b.right), dy = point.y - Mathf.Clamp(point.y, b.bottom, b.top);
                return dx * dx + dy * dy <= radius * radius;
            });

        static Collider2D[] Colliders() => Engine.Scene().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToArray();

        // Moves each body, sets it on top of the solid boxes it fell into, then sends
        // OnTriggerEnter2D on the first frame of an overlap and OnTriggerStay2D on every frame of it.
        internal static void Simulate(float dt)
        {
            var all = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var body in Engine.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToArray())
            {
                var t = body.transform;
                // Only gravity.y is applied here; Unity applies the whole gravity vector times
                // gravityScale.
                body.velocity.y += gravity.y * body.gravityScale * dt;
                var start = t.position;
                t.position = new Vector3(start.x + body.velocity.x * dt, start.y + body.velocity.y * dt, start.z);
                var own = all.Where(c => c.gameObject == body.gameObject).ToArray();
                foreach (var mine in own.Where(c => !c.isTrigger))
                    foreach (var solid in all.Where(c => !c.isTrigger && c.gameObject != body.gameObject && c.Overlaps(mine)))
                    {
                        var top = solid.Box().top;
                        float bottom = mine.Box().bottom, before = bottom - (t.position.y - start.y);
                        // A body lands only while it is falling and only if its bottom was at most
                        // 0.1 below the solid's top before the move. Hits from the side or from
                        // below pass through, whereas Unity pushes colliders apart in any
                        // direction.
                        if (body.velocity.y <= 0 && before >= top - 0.1f)
                        {
                            t.position = new Vector3(t.position.x, t.position.y + top - bottom, t.position.z);
                            body.velocity.y = 0;
                        }
                    }
                foreach (var mine in own)
                    foreach (var other in all.Where(c => c.gameObject != body.gameObject && (c.isTrigger || mine.isTrigger) && c.Overlaps(mine)))
                        now.Add((mine, other));
            }
            foreach (var (a, b) in now)
            {
                bool first = !contacts.Contains((a, b));
                foreach (var (self, other) in new[] { (a, b), (b, a) })
                {
                    if (!self.gameObject.activeInHierarchy) continue;
                    if (first) self.gameObject.SendMessage("OnTriggerEnter2D", other);
                    if (self.gameObject.activeInHierarchy) self.gameObject.SendMessage("OnTriggerStay2D", other);
                }
            }
            // Pairs that stop overlapping just drop out of the set, and no OnTriggerExit2D is
            // sent, which Unity does send.
            contacts = now;
        }
    }
}
