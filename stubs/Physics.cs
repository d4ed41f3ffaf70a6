// Stand-in for Unity's physics (UnityEngine): plain 2D boxes that fall, move and bounce, the 3D ray the
// player's taps use, and the orthographic camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;

        // A force over one fixed step, on a mass of 1.
        public void AddForce(Vector2 force) { velocity += force * Time.fixedDeltaTime; }
    }

    public class BoxCollider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public float bounciness;
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(BoxCollider2D other, out Vector2 push)
        {
            Vector2 a = transform.position, b = other.transform.position;
            Vector2 ha = Vector3.Scale(size, transform.lossyScale) / 2, hb = Vector3.Scale(other.size, other.transform.lossyScale) / 2;
            float dx = ha.x + hb.x - Math.Abs(a.x - b.x), dy = ha.y + hb.y - Math.Abs(a.y - b.y);
            push = dx < dy ? new Vector2(a.x < b.x ? -dx : dx, 0) : new Vector2(0, a.y < b.y ? -dy : dy);
            return dx > 0 && dy > 0;
        }

        internal bool Contains(Vector2 point)
        {
            Vector2 c = transform.position, h = Vector3.Scale(size, transform.lossyScale) / 2;
            return Math.Abs(point.x - c.x) <= Math.Abs(h.x) && Math.Abs(point.y - c.y) <= Math.Abs(h.y);
        }
    }

    public class Collision2D
    {
        public Transform transform;
        public GameObject gameObject => transform.gameObject;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        // Bodies fall and move; a box that meets an enabled solid box sends OnCollisionEnter2D to both and is pushed out,
        // bouncing off as much as the bouncier of the two allows.
        internal static void Simulate()
        {
            float dt = Time.deltaTime;
            if (dt <= 0) return;
            List<BoxCollider2D> boxes = Engine.Active<BoxCollider2D>().Where(b => b.enabled).ToList();
            foreach (Rigidbody2D body in Engine.Active<Rigidbody2D>())
            {
                if (!body.gameObject.activeInHierarchy) continue;
                body.velocity += gravity * (body.gravityScale * dt);
                body.transform.position += (Vector3)(body.velocity * dt);
                BoxCollider2D box = body.GetComponent<BoxCollider2D>();
                if (box == null || !box.enabled || box.isTrigger) continue;
                foreach (BoxCollider2D other in boxes)
                {
                    if (other == box || !other.enabled || other.isTrigger || !body.gameObject.activeInHierarchy) continue;
                    if (!box.Overlaps(other, out Vector2 push)) continue;
                    // Sent on every step in which the boxes overlap, so a box resting on another
                    // under gravity hears it again each step, since gravity pulls it back into
                    // overlap; Unity sends OnCollisionEnter2D only when contact begins.
                    Send(body.gameObject, other.transform);
                    Send(other.gameObject, body.transform);
                    body.transform.position += (Vector3)push;
                    float bounce = Math.Max(box.bounciness, other.bounciness);
                    if (push.x * body.velocity.x < 0) body.velocity.x *= -bounce;
                    if (push.y * body.velocity.y < 0) body.velocity.y *= -bounce;
                }
            }
        }

        static void Send(GameObject to, Transform other)
        {
            foreach (MonoBehaviour m in to.components.OfType<MonoBehaviour>().ToList())
                if (to.activeInHierarchy) m.Send("OnCollisionEnter2D", new Collision2D { transform = other });
        }

        // Unity sends OnMouseDown to the collider under a touch that begins.
        internal static void MouseDown(Vector2 point)
        {
            // Every enabled box that holds the point gets OnMouseDown, including boxes lying under
            // another, while Unity sends it to the one collider its ray hits.
            foreach (BoxCollider2D box in Engine.Active<BoxCollider2D>())
                if (box.enabled && box.Contains(point))
                    foreach (MonoBehaviour m in box.gameObject.components.OfType<MonoBehaviour>().ToList()) m.Send("OnMouseDown");
        }
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            foreach (BoxCollider box in Engine.Active<BoxCollider>())
            {
                if (!box.enabled) continue;
                Vector3 c = box.transform.position, h = Vector3.Scale(box.size, box.transform.lossyScale) / 2;
                // near starts at 0, so a box that holds the origin is hit at distance 0, whereas
                // Unity's Raycast does not detect colliders the ray starts inside.
                float near = 0, far = float.PositiveInfinity;
                float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z }, d = { direction.x, direction.y, direction.z }, e = { Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z) };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (d[i] == 0) { if (Math.Abs(o[i]) > e[i]) near = float.PositiveInfinity; continue; }
                    float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // Box rotation is ignored, and distance counts lengths of direction rather than
                // world units as in Unity, so the two agree only when direction has length 1.
                if (near <= far && near < hit.distance) hit = new RaycastHit { transform = box.transform, distance = near };
            }
            return hit.transform != null;
        }
    }

    // An orthographic portrait camera.
    public class Camera : Component
    {
        public bool enabled = true;
        public float orthographicSize = 5;
        /// <summary>
        /// Fixed numbers here, where Unity reads a camera's pixel size from the screen or its
        /// render target.
        /// </summary>
        public int pixelWidth = 1080, pixelHeight = 1920;

        /// <summary>
        /// Any enabled camera serves here, while Unity's Camera.main takes only an enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.enabled);

        float width => 2 * orthographicSize * pixelWidth / pixelHeight;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * width, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3(((w.x - p.x) / width + 0.5f) * pixelWidth, ((w.y - p.y) / (2 * orthographicSize) + 0.5f) * pixelHeight, w.z - p.z);
        }
    }
}
