// Stand-in for Unity's value types and small services: Transform, vectors, Color, Mathf, Random, Time,
// Debug, assets, AudioSource, ScriptableObject, Resources, PlayerPrefs, JsonUtility and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get; private set; }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Local scale, rotation and position stay unchanged here, unlike Unity, where SetParent by
        /// default keeps the world position. Activation is not refreshed either.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parent == null) GameObject.roots.Remove(gameObject);
            else parent.children.Remove(this);
            parent = newParent;
            if (parent == null) GameObject.roots.Add(gameObject);
            else parent.children.Add(this);
        }

        // A copy, so that destroying or adding children while looping is safe.
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal List<Transform> ToList() { return new List<Transform>(children); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }

        public override string ToString() { return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})"; }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }

        public static int RoundToInt(float f) { return (int)Math.Round(f); }

        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

        public static int Min(int a, int b) { return Math.Min(a, b); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // The upper bound is exclusive, as in Unity's int overload.
        public static int Range(int minInclusive, int maxExclusive) { return random.Next(minInclusive, maxExclusive); }
    }

    public static class Time
    {
        private static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public static float time { get; internal set; }

        internal static void Tick() { time = (float)clock.Elapsed.TotalSeconds; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        /// <summary>
        /// These only write the clip name to the console; no sound plays.
        /// </summary>
        public void PlayOneShot(AudioClip sound) { Debug.Log("♪ " + sound.name); }

        public void Play() { Debug.Log("♪ " + clip.name); }

        public void Stop() { Debug.Log("♪ stop " + clip?.name); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public static class Resources
    {
        // Reads Resources/<path>.json beside the program into a new ScriptableObject.
        public static T Load<T>(string path) where T : ScriptableObject, new()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = path;
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            return asset;
        }
    }

    // Kept in PlayerPrefs.json in the working folder.
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static Dictionary<string, JsonElement> values;

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FileName)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FileName))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key) { return HasKey(key) ? Values[key].ToString() : ""; }

        public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetFloat(string key, float value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static void Save() { File.WriteAllText(FileName, JsonSerializer.Serialize(Values)); }
    }

    // Public fields of [Serializable] classes, matched by exact name; missing keys keep their defaults.
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }

        /// <summary>
        /// Both calls use System.Text.Json, so public properties are written too and private
        /// SerializeField fields are left out, unlike Unity's JsonUtility, which handles serialized
        /// fields only.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }

        public static void FromJsonOverwrite(string json, object target)
        {
            using JsonDocument document = JsonDocument.Parse(json);
            foreach (JsonProperty property in document.RootElement.EnumerateObject())
            {
                // Only public fields are matched here, unlike Unity, which also fills private
                // fields marked SerializeField.
                FieldInfo field = target.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public);
                field?.SetValue(target, property.Value.Deserialize(field.FieldType, options));
            }
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { }
}
