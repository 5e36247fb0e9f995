// Stands in for the Unity engine: Time, Debug, Application, Screen, Input, PlayerPrefs, JsonUtility, attributes and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");
            Application.Raise(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// A fixed value in this stub, while Unity takes the application identifier from the player
        /// settings.
        /// </summary>
        public static string identifier { get; internal set; } = "com.dordevel.airplane";
        /// <summary>
        /// The stack trace passed to listeners is always empty here, while Unity passes the stack
        /// trace of the logged call.
        /// </summary>
        internal static void Raise(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum TouchPhase
    {
        Began,
        Stationary
    }

    public struct Touch
    {
        public TouchPhase phase { get; internal set; }
    }

    /// <summary>One finger at most: down for a number of frames, in phase Began in the first.</summary>
    public static class Input
    {
        internal static int queuedTouchFrames, touchFramesLeft, queuedClicks;
        private static int clicks;
        private static TouchPhase phase;
        /// <summary>
        /// At most one touch is ever reported here, while Unity reports one for each finger on the
        /// screen.
        /// </summary>
        public static int touchCount => touchFramesLeft > 0 ? 1 : 0;
        /// <summary>
        /// The index is ignored and the one stored phase is returned, while Unity throws for an
        /// index outside the current touches.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { phase = phase };
        /// <summary>
        /// Only button 0 can report a press in this stub, while Unity reports the other mouse
        /// buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && clicks > 0;

        internal static void BeginFrame()
        {
            phase = queuedTouchFrames > 0 ? TouchPhase.Began : TouchPhase.Stationary;
            touchFramesLeft = queuedTouchFrames > 0 ? queuedTouchFrames : touchFramesLeft - 1;
            clicks = queuedClicks;
            queuedTouchFrames = queuedClicks = 0;
        }
    }

    /// <summary>Kept in a file beside the program, so a later run sees what an earlier one saved.</summary>
    public static class PlayerPrefs
    {
        internal static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        private static Dictionary<string, JsonElement> values;

        private static Dictionary<string, JsonElement> Values =>
            values ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();

        private static void Set(string key, object value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        /// <summary>
        /// In this stub only this call writes the file, while Unity also writes the prefs to disk
        /// when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(Values));
    }

    /// <summary>Public and [SerializeField] fields to and from JSON, through System.Text.Json.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : ToNode(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });

        public static T FromJson<T>(string json)
        {
            // Any type that can be constructed is created here, including engine object types,
            // which Unity's FromJson refuses with an ArgumentException.
            object result = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, result);
            return (T)result;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            Fill(objectToOverwrite, JsonNode.Parse(json).AsObject());

        private static IEnumerable<FieldInfo> Fields(Type type) => World.Fields(type).Where(World.IsSerialized);

        private static JsonNode ToNode(object value)
        {
            switch (value)
            {
                case null: return null;
                // References to engine objects are written as null here, while Unity's JsonUtility
                // writes them as an instance ID.
                case Object _: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(Convert.ToInt32(e));
                case IList list:
                    var array = new JsonArray();
                    foreach (object item in list) array.Add(ToNode(item));
                    return array;
            }
            if (value.GetType().IsPrimitive) return JsonValue.Create(Convert.ToDouble(value));
            var node = new JsonObject();
            foreach (FieldInfo f in Fields(value.GetType())) node[f.Name] = ToNode(f.GetValue(value));
            return node;
        }

        private static void Fill(object target, JsonObject node)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
                if (node.TryGetPropertyValue(f.Name, out JsonNode value) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(target, FromNode(value, f.FieldType, f.GetValue(target)));
        }

        private static object FromNode(JsonNode node, Type type, object existing)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return node.GetValue<string>();
            if (type == typeof(bool)) return node.GetValue<bool>();
            if (type.IsEnum) return Enum.ToObject(type, (int)node.GetValue<double>());
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (type.IsArray)
            {
                var items = node.AsArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(FromNode(items[i], type.GetElementType(), null), i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonNode item in node.AsArray()) list.Add(FromNode(item, type.GetGenericArguments()[0], null));
                return list;
            }
            object result = existing ?? Activator.CreateInstance(type, true);
            Fill(result, node.AsObject());
            return result;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : PropertyAttribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int active = -1, pending = -1;

        public static int sceneCountInBuildSettings => scenes.Count;
        public static Scene GetActiveScene() => active < 0 ? new Scene { name = "", buildIndex = -1 } : new Scene { name = scenes[active].name, buildIndex = active };

        public static void LoadScene(string sceneName)
        {
            int index = scenes.FindIndex(s => s.name == sceneName);
            if (index < 0) Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            else LoadScene(index);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) Debug.LogError($"Scene with build index: {sceneBuildIndex} couldn't be loaded because it has not been added to the build settings.");
            else pending = sceneBuildIndex;
        }

        internal static void ProcessPendingLoad(bool notify = true)
        {
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            foreach (GameObject go in World.objects.ToList())
                if (go.transform.parent == null && !go.keptOnLoad) World.DestroyNow(go);
            active = index;
            EngineHost.Build(scenes[index].build);
            if (!notify) return;
            foreach (Behaviour b in World.LiveBehaviours().ToList())
                if (b.awoken && !b.destroyed) World.Send(b, "OnLevelWasLoaded", new object[] { index }, false);
        }
    }
}
