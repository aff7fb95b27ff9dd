// Stand-in for the Unity engine (not Unity): vectors, colours, maths, time and keys,
// with only the members that src/ calls and the few that the example host needs.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)System.Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    // Scaled time: a time scale of 0 freezes both deltaTime and time.
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
        public static float time => (float)Engine.now;
    }

    public enum KeyCode { A, C, Space, Escape, LeftArrow, RightArrow, DownArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> last = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();

        // The host holds and releases keys; the frame sees them from its start.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }

        internal static void NextFrame()
        {
            last = now;
            now = new HashSet<KeyCode>(held);
        }

        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !last.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && last.Contains(key);
    }
}
