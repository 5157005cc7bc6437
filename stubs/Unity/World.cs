// Stand-in for Unity's 2D world: the camera and screen, sprite and trail renderers, 2D colliders
// (hit tests by shape, rotation ignored), the pointer's OnMouse* messages and the 2D contacts that
// begin or end when colliders come to overlap in a frame. Nothing moves unless the code moves it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Plain fields fixed at 1920 by 1080 that code may assign; Unity's are read-only and
        /// report the window's size.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    /// <summary>An orthographic camera at (0, 0, -10) showing 2 x orthographicSize units of height.</summary>
    public class Camera : Behaviour
    {
        private static Camera main_;
        public static Camera main
        {
            get
            {
                // Unity's main is the first enabled camera tagged MainCamera, or null; this stub
                // takes any camera and creates one at z -10 if none exists.
                if (main_ == null) main_ = Engine.FindObjectsOfType<Camera>().FirstOrDefault();
                if (main_ == null)
                {
                    main_ = new GameObject("Main Camera").AddComponent<Camera>();
                    main_.transform.position = new Vector3(0, 0, -10);
                }
                return main_;
            }
        }
        public float orthographicSize = 5f, fieldOfView = 60f;
        public bool orthographic = true;
        public Color backgroundColor;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;
        /// <summary>Renders into the target texture: this stand-in draws no scene, only the background colour.</summary>
        public void Render() => targetTexture?.Fill(backgroundColor);
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>
        /// orthographic and fieldOfView are ignored: the conversions below always map as an
        /// orthographic camera does.
        /// </summary>
        private float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
    }

    public class Renderer : Component
    {
        [NonSerialized] internal bool on = true;
        public bool enabled { get => on; set => on = value; }
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool isVisible => on && gameObject.activeInHierarchy;
        /// <summary>
        /// Unity sizes this from the drawn mesh or sprite; here it is a box the size of the lossy
        /// scale.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Vector3.one));
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size = Vector2.one;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 1f;
        public bool emitting = true;
        public void Clear() { }
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        public float startWidth, endWidth;
        public Color startColor, endColor;
        public Material material;
        public LineTextureMode textureMode;
        [NonSerialized] private Vector3[] points = new Vector3[2];
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= points.Length) Array.Resize(ref points, index + 1);
            points[index] = position;
        }
        public Vector3 GetPosition(int index) => points[index];
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size / 2;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        /// <summary>
        /// Ignores z, unlike Unity's Contains, which also checks the z extent.
        /// </summary>
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Velocity, gravity and forces are only stored and nothing integrates them; AddForce adds
        /// the force to velocity directly, while Unity divides by mass and applies it over the
        /// physics step.
        /// </summary>
        public Vector2 velocity;
        public float gravityScale = 1f, angularVelocity;
        public bool isKinematic, simulated = true;
        public Vector2 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// Moves at once; Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) => transform.position = p;
        public void AddForce(Vector2 force) => velocity += force;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
        internal Vector2 Center => (Vector2)transform.position + (Vector2)Vector3.Scale(transform.lossyScale, offset);
        internal virtual bool Contains(Vector2 p) => false;
        internal virtual Rect Box => new Rect(Center.x, Center.y, 0, 0);
        public Bounds bounds => new Bounds(new Vector3(Box.center.x, Box.center.y, transform.position.z), new Vector3(Box.width, Box.height, 0));
        internal bool Live => enabledFlag && !destroyed && owner.activeInHierarchy;

        /// <summary>False on a disabled collider or an inactive object, as in the engine.</summary>
        public bool OverlapPoint(Vector2 point) => Live && Contains(point);
        public bool IsTouching(Collider2D other) => Live && other.Live && Physics2D.Overlap(this, other);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Rect Box
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
                return new Rect(Center.x - w / 2, Center.y - h / 2, w, h);
            }
        }
        internal override bool Contains(Vector2 p)
        {
            Rect r = Box;
            return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax;
        }
    }

    /// <summary>
    /// Hit-tests as a box of size, not by the polygon's points as Unity does.
    /// </summary>
    public class PolygonCollider2D : BoxCollider2D { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        internal override Rect Box => new Rect(Center.x - WorldRadius, Center.y - WorldRadius, 2 * WorldRadius, 2 * WorldRadius);
        internal override bool Contains(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;
    }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal static IEnumerable<Collider2D> Colliders() => Engine.FindObjectsOfType<Collider2D>().Where(c => c.Live);

        /// <summary>The colliders under a point, nearest the camera first.</summary>
        internal static List<Collider2D> At(Vector2 p) =>
            Colliders().Where(c => c.Contains(p)).OrderBy(c => c.transform.position.z)
                .ThenByDescending(c => c.GetComponent<SpriteRenderer>()?.sortingOrder ?? 0).ToList();

        public static Collider2D OverlapPoint(Vector2 point) => At(point).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 point) => At(point).ToArray();
        public static RaycastHit2D GetRayIntersection(Ray ray) => GetRayIntersection(ray, Mathf.Infinity);
        /// <summary>
        /// Tests only the ray's origin point and ignores direction and distance; Unity tests
        /// colliders along the whole ray.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance) => new RaycastHit2D { collider = OverlapPoint(ray.origin), point = ray.origin };
        /// <summary>
        /// As with the ray above, only colliders at the origin are hit and the direction is
        /// ignored.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) =>
            At(origin).Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction).FirstOrDefault();

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return (ca.Center - cb.Center).magnitude <= ca.WorldRadius + cb.WorldRadius;
            return a.Box.Overlaps(b.Box) || a.Box.width == 0 && b.Contains(a.Center) || b.Box.width == 0 && a.Contains(b.Center);
        }

        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static readonly string[] messages = { "OnTriggerEnter2D", "OnTriggerExit2D", "OnCollisionEnter2D", "OnCollisionExit2D", "OnTriggerStay2D" };

        /// <summary>Sends the contact messages for pairs that stopped, then began overlapping (a
        /// collider that moves from one neighbour onto the next in a frame ends on the next).</summary>
        internal static void Step()
        {
            // Unlike Unity, no Rigidbody2D is needed for contacts, and OnTriggerStay2D is never
            // sent although its name counts as listening.
            var listening = Colliders().Where(c => c.GetComponents<MonoBehaviour>().Any(m => messages.Any(n => Engine.FindMethod(m.GetType(), n) != null))).ToList();
            if (listening.Count == 0 && touching.Count == 0) return;
            var all = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in listening)
                foreach (Collider2D b in all)
                    if (a != b && Overlap(a, b)) now.Add((a, b));
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Send(pair.Item1, pair.Item2, "Exit");
            foreach (var pair in now.Where(p => !touching.Contains(p))) Send(pair.Item1, pair.Item2, "Enter");
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Send(Collider2D self, Collider2D other, string phase)
        {
            if (ReferenceEquals(self.owner, null) || self.destroyed) return;
            bool trigger = self.isTrigger || other.isTrigger;
            object arg = trigger ? other : new Collision2D { collider = other, otherCollider = self };
            foreach (MonoBehaviour mb in self.GetComponents<MonoBehaviour>())
                Engine.Call(mb, (trigger ? "OnTrigger" : "OnCollision") + phase + "2D", arg);
        }

        internal static void Clear() => touching.Clear();
    }
}

namespace UnityStandIn
{
    using UnityEngine;

    /// <summary>The pointer: what the typed commands tap and drag, with the messages that the
    /// engine sends to the collider under it.</summary>
    public static class Pointer
    {
        private static Collider2D pressed, over;

        internal static void Clear() => pressed = over = null;

        /// <summary>Moves the pointer to a world point (the mouse position is in pixels).</summary>
        public static void MoveTo(Vector2 world, Collider2D prefer)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(world.x, world.y, 0));
            Input.mousePosition.z = 0;
            Collider2D now = prefer != null && prefer.OverlapPoint(world) ? prefer : Physics2D.OverlapPoint(world);
            if (now != over)
            {
                if (over != null) Message(over, "OnMouseExit");
                if (now != null) Message(now, "OnMouseEnter");
                over = now;
            }
        }

        public static void Down(Collider2D prefer)
        {
            Input.Queue(KeyCode.Mouse0, true);
            UnityEngine.EventSystems.EventSystem.current?.SetSelectedGameObject(null);   // a press on no UI element deselects
            pressed = prefer != null && prefer == over ? prefer : over;
            pending = "down";
        }

        public static void Up()
        {
            Input.Queue(KeyCode.Mouse0, false);
            pending = "up";
        }

        private static string pending;

        internal static void Deliver()
        {
            if (pending == "down" && pressed != null) Message(pressed, "OnMouseDown");
            else if (pending == null && pressed != null && Input.GetMouseButton(0)) Message(pressed, "OnMouseDrag");
            else if (pending == "up" && pressed != null)
            {
                Collider2D p = pressed;
                pressed = null;
                Message(p, "OnMouseUp");
                if (p == over) Message(p, "OnMouseUpAsButton");
            }
            pending = null;
        }

        private static void Message(Collider2D c, string message)
        {
            if (c.destroyed || !c.owner.activeInHierarchy) return;
            foreach (MonoBehaviour mb in c.GetComponents<MonoBehaviour>().Where(m => m.enabled)) Engine.Call(mb, message);
        }
    }
}
