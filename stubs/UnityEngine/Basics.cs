// Stand-in for the Unity engine (not Unity itself): time, input, math, randomness, logging, resources,
// cursor, application and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Every frame lasts exactly one sixtieth of a second of unscaled time, not the measured
        /// frame time that Unity reports.
        /// </summary>
        public static float unscaledDeltaTime { get; private set; } = 1f / 60f;
        /// <summary>
        /// Fixed at 0.02 s here, whereas Unity lets scripts set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0f, value);
        }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = unscaledDeltaTime * scale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Host.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Host.up.Contains(key);

        /// <summary>Only the "Horizontal" axis: the arrows and A/D, without smoothing.</summary>
        public static float GetAxisRaw(string axisName)
        {
            if (axisName != "Horizontal") throw new ArgumentException($"Input Axis {axisName} is not setup.");
            float value = 0f;
            if (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D)) value += 1f;
            if (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A)) value -= 1f;
            return value;
        }

        /// <summary>
        /// Returns the raw value with no smoothing, unlike Unity's GetAxis, which eases toward it
        /// over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
    }

    public enum KeyCode
    {
        /// <summary>
        /// The numbers follow this enum's own order, not Unity's key codes (in Unity, A is 97), so
        /// casts between KeyCode and int give other values.
        /// </summary>
        None, Backspace, Tab, Return, Escape, Space, KeypadEnter, BackQuote, Minus, Equals, Comma, Period, Slash,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public bool Equals(Vector3 other) => this == other;
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        internal static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
        public override string ToString() => $"({F(x)}, {F(y)}, {F(z)})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>Integers: min inclusive, max exclusive.</summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble never reaches 1, so max itself is never returned, while Unity's float Range
        /// can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void LogException(Exception exception) => Host.Say($"exception: {exception.GetType().Name}: {exception.Message}");

        public static void Log(object message) => Host.Say("log: " + Convert.ToString(message, CultureInfo.InvariantCulture));
    }

    public static class Resources
    {
        public static Object[] LoadAll(string path, Type systemTypeInstance) =>
            Host.resources.TryGetValue(path, out List<Object> list) ? list.Where(systemTypeInstance.IsInstanceOfType).ToArray() : new Object[0];
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        static bool shown = true;
        static CursorLockMode mode;

        public static bool visible
        {
            get => shown;
            set { if (shown != value) Host.Say(value ? "cursor shown" : "cursor hidden"); shown = value; }
        }

        public static CursorLockMode lockState
        {
            get => mode;
            set { if (mode != value) Host.Say("cursor " + value.ToString().ToLowerInvariant()); mode = value; }
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Host.Say("application quits");
            Host.quit = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute { public int order { get; set; } }

    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height = 8f) { } }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
