// Stand-in for Unity's engine (UnityEngine), which can't be had outside Unity: 2D box colliders
// with trigger messages and raycasts, the orthographic camera, and renderers and animators that
// only hold their values (there is no rendering). Written from the game's scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    // A box at its object's world position, scaled and turned with it.
    public class BoxCollider2D : Collider2D
    {
        static int count;
        internal readonly int id = ++count;

        public Vector2 size = new Vector2(1, 1);

        internal Vector3[] Corners()
        {
            Vector3 scale = transform.lossyScale, centre = transform.position;
            Vector3 halfX = transform.rotation * new Vector3(size.x * scale.x / 2, 0, 0);
            Vector3 halfY = transform.rotation * new Vector3(0, size.y * scale.y / 2, 0);
            return new[] { centre + halfX + halfY, centre + halfX - halfY, centre - halfX - halfY, centre - halfX + halfY };
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public class Rigidbody2D : Component
    {
        // Its transform's angle around z, in degrees.
        public float rotation
        {
            get => transform.rotation.zAngle;
            set => transform.rotation = Quaternion.Euler(new Vector3(0, 0, value));
        }
    }

    public static class Physics2D
    {
        // Boxes that only touch do not overlap.
        const float Margin = 0.001f;
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static List<BoxCollider2D> Colliders() =>
            Engine.objects.Where(o => o.live).SelectMany(o => o.components.OfType<BoxCollider2D>()).ToList();

        // After the Updates: pairs that start or stop overlapping get the trigger messages.
        internal static void Step()
        {
            List<BoxCollider2D> colliders = Colliders();
            List<Vector3[]> boxes = colliders.Select(c => c.Corners()).ToList();
            List<(BoxCollider2D, BoxCollider2D)> now = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Overlap(boxes[i], boxes[j]) && Overlap(boxes[j], boxes[i]))
                        now.Add(colliders[i].id < colliders[j].id ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]));
            HashSet<(BoxCollider2D, BoxCollider2D)> before = touching;
            touching = now.ToHashSet();
            foreach ((BoxCollider2D a, BoxCollider2D b) in now.Where(p => !before.Contains(p))) Tell("OnTriggerEnter2D", a, b);
            foreach ((BoxCollider2D a, BoxCollider2D b) in before.Where(p => !touching.Contains(p))) Tell("OnTriggerExit2D", a, b);
        }

        static void Tell(string message, BoxCollider2D a, BoxCollider2D b)
        {
            if (a) Engine.Send(a.gameObject, message, b);
            if (b) Engine.Send(b.gameObject, message, a);
        }

        // Separating axes: the two edge directions of the first box.
        static bool Overlap(Vector3[] box, Vector3[] other)
        {
            for (int i = 0; i < 2; i++)
            {
                Vector3 edge = box[i + 1] - box[i];
                float length = MathF.Sqrt(edge.x * edge.x + edge.y * edge.y);
                Func<Vector3, float> along = p => (p.x * edge.x + p.y * edge.y) / length;
                float overlap = Math.Min(box.Max(along), other.Max(along)) - Math.Max(box.Min(along), other.Min(along));
                if (overlap <= Margin) return false;
            }
            return true;
        }

        // The nearest collider on a layer in the mask that the segment touches, one it starts in
        // included.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float length = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector3 unit = new Vector3(direction.x / length, direction.y / length, 0);
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (BoxCollider2D collider in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Quaternion back = Quaternion.Inverse(collider.transform.rotation);
                Vector3 start = back * ((Vector3)origin - collider.transform.position), way = back * unit;
                Vector3 scale = collider.transform.lossyScale;
                float near = 0, far = distance;
                if (Slab(start.x, way.x, Math.Abs(collider.size.x * scale.x / 2), ref near, ref far)
                    && Slab(start.y, way.y, Math.Abs(collider.size.y * scale.y / 2), ref near, ref far)
                    && near < nearest)
                {
                    nearest = near;
                    hit.collider = collider;
                }
            }
            return hit;
        }

        static bool Slab(float start, float way, float half, ref float near, ref float far)
        {
            if (Math.Abs(way) < 1e-6f) return Math.Abs(start) <= half;
            float first = (-half - start) / way, second = (half - start) / way;
            near = Math.Max(near, Math.Min(first, second));
            far = Math.Min(far, Math.Max(first, second));
            return near <= far;
        }

        internal static void Clear() => touching.Clear();
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        // The active camera tagged "MainCamera".
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c);

        // Orthographic: the screen's centre is the camera's position, its height 2 x orthographicSize.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unit, centre.y + (position.y - Screen.height / 2f) * unit, centre.z + position.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out int value) ? value : 0;
    }
}
