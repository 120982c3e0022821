// Stand-in for the Unity engine's maths, physics, camera and rendering types (UnityEngine): boxes that
// overlap and are hit by rays, a camera's screen ray; materials are only held, nothing is drawn.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(double x, double y, double z) { this.x = (float)x; this.y = (float)y; this.z = (float)z; }

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    }

    public struct Quaternion { }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Round(float f) => (float)Math.Round(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float Log(float f, float p) => (float)Math.Log(f, p);
        public static float Exp(float power) => (float)Math.Exp(power);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static int Min(int a, int b) => Math.Min(a, b);
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public Material material;
        /// <summary>
        /// Here sharedMaterial is the very object held in material; in Unity, reading material
        /// gives the renderer its own copy, so the two differ after that.
        /// </summary>
        public Material sharedMaterial => material;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public struct Plane
    {
        readonly Vector3 normal, point;
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal; point = inPoint; }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Dot(ray.direction, normal);
            enter = along == 0 ? 0 : Dot(point - ray.origin, normal) / along;
            return enter > 0;
        }

        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;

        // The world box: position + center, size scaled by the object's localScale; worked out once a query.
        (float[] min, float[] max) Bounds()
        {
            // The box ignores the object's rotation and its parents' scale here, unlike Unity,
            // whose box collider turns and scales with the whole transform.
            Vector3 c = transform.position + center, s = transform.localScale;
            Vector3 half = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) / 2, min = c - half, max = c + half;
            return (new[] { min.x, min.y, min.z }, new[] { max.x, max.y, max.z });
        }

        internal bool Overlaps(BoxCollider o)
        {
            var (min, max) = Bounds();
            var (otherMin, otherMax) = o.Bounds();
            for (int i = 0; i < 3; i++)
                if (min[i] > otherMax[i] || otherMin[i] > max[i]) return false;
            return true;
        }

        // The distance at which the ray enters the box, or infinity when it misses it.
        internal float Enter(Ray ray)
        {
            float near = 0, far = float.PositiveInfinity;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z }, dir = { ray.direction.x, ray.direction.y, ray.direction.z };
            var (min, max) = Bounds();
            for (int i = 0; i < 3; i++)
            {
                if (dir[i] == 0)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : float.PositiveInfinity;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// A box that holds the ray's origin is hit at distance 0 here, and only BoxColliders
        /// count; Unity's Raycast skips colliders the ray starts inside and tests every collider
        /// type.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            foreach (GameObject o in Host.ActiveObjects)
                if (o.GetComponent<BoxCollider>() is BoxCollider box && box.Enter(ray) is float distance && distance < hit.distance)
                    hit = new RaycastHit { transform = o.transform, distance = distance };
            return hit.transform != null;
        }
    }

    public class Camera : Component
    {
        const float HalfFieldOfView = 30 * (float)Math.PI / 180;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // A perspective ray through the screen point; the camera looks along +z.
        public Ray ScreenPointToRay(Vector2 position)
        {
            float half = Screen.height / 2f, slope = (float)Math.Tan(HalfFieldOfView);
            var direction = new Vector3((position.x - Screen.width / 2f) / half * slope, (position.y - half) / half * slope, 1);
            return new Ray(transform.position, direction / (float)Math.Sqrt(Plane.Dot(direction, direction)));
        }
    }

    public class Canvas : Component { }
}
