// Stand-in for the Unity engine (UnityEngine): the members that src/ calls, and what the host sets and drives.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var half = angle * Math.PI / 360;
            var s = (float)(Math.Sin(half) / Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z));
            return new Quaternion { x = axis.x * s, y = axis.y * s, z = axis.z * s, w = (float)Math.Cos(half) };
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
            return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
        }
    }

    public static class Mathf
    {
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public bool Contains(Vector3 point) => Math.Abs(point.x - center.x) <= size.x / 2 && Math.Abs(point.y - center.y) <= size.y / 2 && Math.Abs(point.z - center.z) <= size.z / 2;
    }

    public class Object
    {
        /// <summary>
        /// Removes only a GameObject, at once, from the list Simulate walks; a component passed in
        /// stays, whereas Unity destroys either after the current frame's update.
        /// </summary>
        public static void Destroy(Object obj) => GameObject.live.Remove(obj as GameObject);
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        /// <summary>
        /// Kept outside the components list, so GetComponent&lt;Transform&gt;() gives null here,
        /// while Unity returns the object's transform.
        /// </summary>
        public Transform transform = new Transform();

        public GameObject() { live.Add(this); }
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position, eulerAngles;
    }

    public class RectTransform : Transform { }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX, flipY;
        public Bounds bounds => new Bounds(transform.position, new Vector3(sprite.texture.width / 100f, sprite.texture.height / 100f));
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Only moves each body by velocity × step, with no gravity, collisions or triggers, unlike
        /// Unity's simulation.
        /// </summary>
        public static void Simulate(float step)
        {
            foreach (var go in GameObject.live)
            {
                var body = go.GetComponent<Rigidbody2D>();
                if (body != null) go.transform.position += (Vector3)body.velocity * step;
            }
        }
    }

    public class Camera : MonoBehaviour
    {
        public static Camera main;
        /// <summary>
        /// Uses a fixed 100 pixels per unit about screen point (960, 540) and ignores projection
        /// and window size, unlike Unity.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(transform.position.x + (position.x - 960) / 100, transform.position.y + (position.y - 540) / 100);
    }

    public enum KeyCode { Mouse1 = 324 }

    public static class Input
    {
        public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static bool GetKey(KeyCode key) => heldKeys.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime;
    }
}
