// Stand-in for the Unity engine (the host, not rebuilt): values, math, log, saved preferences,
// application, camera, 2D physics parts, sound and the Android bridge, only as the game calls them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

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

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    // Keeps the Euler angles themselves: the game only sets and reads rotations.
    public struct Quaternion
    {
        public Vector3 eulerAngles { get; private set; }

        public static Quaternion identity => Euler(0, 0, 0);

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(Mathf.Repeat(x, 360), Mathf.Repeat(y, 360), Mathf.Repeat(z, 360)) };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

        public static int FloorToInt(float f) { return (int)Math.Floor(f); }

        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

        public static float Repeat(float t, float length) { return t - (float)Math.Floor(t / length) * length; }

        public static float LerpAngle(float a, float b, float t)
        {
            float delta = Repeat(b - a, 360);
            if (delta > 180) delta -= 360;
            return a + delta * Math.Clamp(t, 0, 1);
        }
    }

    // The game's log goes to standard error, apart from what the host prints of the screens.
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public static class Application
    {
        // Empty, as in the editor.
        public static string buildGUID => "";

        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.HasQuit = true;
        }
    }

    // Kept in PlayerPrefs.json in the working folder, as the engine keeps them on disk.
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.json";
        static readonly Dictionary<string, string> values =
            File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        internal static bool dirty;

        static T Get<T>(string key, char kind, T defaultValue, Func<string, T> parse)
        {
            return values.TryGetValue(key, out string v) && v[0] == kind ? parse(v.Substring(2)) : defaultValue;
        }

        static void Set(string key, char kind, string value)
        {
            values[key] = kind + ":" + value;
            dirty = true;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, 'i', defaultValue, int.Parse); }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Get(key, 'f', defaultValue, s => float.Parse(s, CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key, 's', defaultValue, s => s); }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }

        public static void SetString(string key, string value) { Set(key, 's', value); }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(path, JsonSerializer.Serialize(values));
            dirty = false;
        }
    }

    // Nothing renders: screen points are world points.
    public class Camera : Behaviour
    {
        /// <summary>
        /// This returns the first Camera on any active object, whether enabled or not and whatever
        /// its tag, unlike Unity, which returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => (Camera)FindObjectsOfType(typeof(Camera)).FirstOrDefault();

        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public class Rigidbody2D : Component
    {
        public float rotation;

        public void MoveRotation(float angle)
        {
            // The angle applies at once to both the rotation and the transform, unlike Unity,
            // which moves the body during the next physics step.
            rotation = angle;
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
    }

    public class Collider2D : Behaviour { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// No clip plays, so isPlaying stays true from then on, unlike Unity, where it turns false
        /// when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    // Stand-in for the Android device: a call is written to the console.
    public class AndroidJavaObject : IDisposable
    {
        readonly string name;

        public AndroidJavaObject(string className) { name = className; }

        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(name + "." + fieldName); }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("Android: " + name + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
