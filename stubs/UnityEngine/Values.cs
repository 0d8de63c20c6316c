// Stands in for UnityEngine's value types and small static services: Vector2, Vector3, Quaternion,
// Color, Rect, Bounds, Mathf, Random, Time, Screen, Input, Debug and the HideInInspector attribute.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => new Vector3(0, 0, 0);
        internal static Vector3 one => new Vector3(1, 1, 1);
        public Vector3 normalized { get { float m = MathF.Sqrt(x * x + y * y + z * z); return m > 1e-5f ? this / m : zero; } }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        internal static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        // a / b per axis; an axis of b that is 0 gives that axis of d.
        internal static Vector3 Div(Vector3 a, Vector3 b, Vector3 d) =>
            new Vector3(b.x == 0 ? d.x : a.x / b.x, b.y == 0 ? d.y : a.y / b.y, b.z == 0 ? d.z : a.z / b.z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    // Rotation is kept as Euler angles only; nothing turns with it.
    public struct Quaternion
    {
        internal Vector3 euler;
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;
        internal static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMin => x;
        public float xMax => x + width;
    }

    public struct Bounds
    {
        public Vector3 size;
        public Vector3 extents => size * 0.5f;
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        // Excludes max, as Unity's int Range does; max <= min gives min.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        /// <summary>
        /// In this stub the result never reaches max, since NextDouble stays below 1; Unity's float
        /// Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static Vector2 insideUnitCircle
        {
            get { double a = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble()); return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a))); }
        }
    }

    public static class Time
    {
        public static float deltaTime => EngineLoop.Step;
        public static float time => (float)EngineLoop.time;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, whatever the host; Unity reports the current screen
        /// or window size in pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    // Mouse button 0 and the pointer position come from the host; there is no touch screen.
    public static class Input
    {
        static bool held, wasHeld, down, up;
        /// <summary>
        /// Settable in this stub so the host can place the pointer; Unity's mousePosition is
        /// read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static void SetMouseButton(bool held) { Input.held = held; }
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        internal static void NextFrame() { down = held && !wasHeld; up = !held && wasHeld; wasHeld = held; }
        internal static void Reset() { held = wasHeld = down = up = false; mousePosition = Vector3.zero; }
    }

    public static class Debug
    {
        /// <summary>
        /// Both write to standard error in this stub, LogError only adding an "Error: " prefix;
        /// Unity sends them to its console and log with a log type instead.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public sealed class HideInInspector : Attribute { }
}
