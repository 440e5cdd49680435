// A plain stand-in for the Unity engine, written from the game's scripts: the values and components they use.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static readonly Vector3 up = new(0, 1), left = new(-1, 0), right = new(1, 0), zero = default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = default;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class Material
    {
        public Color color = new(1, 1, 1, 1);
    }

    public class SpriteRenderer : Component
    {
        public Material material = new();
        public bool flipY;
    }

    public class Animator : Component
    {
        public readonly Dictionary<string, bool> bools = new();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, gravityScale = 1;
        internal Vector3 last;

        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force / mass;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// Every Collider2D here has a size and is tested as an axis-aligned box, a
        /// PolygonCollider2D included. In Unity, only some colliders have a size, and a polygon
        /// follows its points.
        /// </summary>
        public Vector2 size = new(1, 1);

        internal Vector2 Half => new(size.x * Math.Abs(transform.localScale.x) / 2, size.y * Math.Abs(transform.localScale.y) / 2);

        internal bool Touches(Collider2D other) =>
            Math.Abs(transform.position.x - other.transform.position.x) <= Half.x + other.Half.x + 0.001f &&
            Math.Abs(transform.position.y - other.transform.position.y) <= Half.y + other.Half.y + 0.001f;

        // A body that comes down onto a solid without a body of its own is set on top of it.
        internal void Land(Collider2D ground)
        {
            var rb = GetComponent<Rigidbody2D>();
            float top = ground.transform.position.y + ground.Half.y;
            if (rb == null || ground.GetComponent<Rigidbody2D>() != null || rb.velocity.y > 0 || rb.last.y - Half.y < top - 0.01f) return;
            transform.position = new Vector3(transform.position.x, top + Half.y, transform.position.z);
            rb.velocity = Vector3.zero;
        }
    }

    public class BoxCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// There are only five keys here, where Unity's KeyCode has many.
    /// </summary>
    public enum KeyCode { LeftArrow, RightArrow, UpArrow, Q, R }
}
