// Stand-in for the Unity engine (UnityEngine): objects with components and an active state, the
// lifecycle messages called by name, frames, time, input, JSON, file reading, and a sound device
// that prints the clip it plays. No rendering, physics or asset pipeline; the host plays the
// scene's part and drives the frames through EngineLoop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceID;
        private static readonly Dictionary<int, WeakReference<Object>> live = new Dictionary<int, WeakReference<Object>>();
        private readonly int instanceID;

        public string name { get; set; }

        public Object()
        {
            instanceID = ++lastInstanceID;
            live[instanceID] = new WeakReference<Object>(this);
        }

        public int GetInstanceID()
        {
            return instanceID;
        }

        internal static Object FindByInstanceID(int id)
        {
            return live.TryGetValue(id, out var reference) && reference.TryGetTarget(out var found) ? found : null;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only OnEnable is sent here, while Unity sends Awake and then OnEnable to a new
        /// ScriptableObject; the new() constraint is also one that Unity's CreateInstance does not
        /// have.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var instance = new T();
            EngineLoop.Send(instance, "OnEnable");
            return instance;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }
    }

    /// <summary>
    /// Anchors are fractions of the parent's area; anchorMin equal to anchorMax pins a point.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 anchorMin = new Vector2(.5f, .5f);
        public Vector2 anchorMax = new Vector2(.5f, .5f);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// A new object is active; typeof(RectTransform) among the components makes it a UI object.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
            EngineLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// On an active object the component wakes at once; on an inactive one when it is activated.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
            {
                EngineLoop.Enable(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default;
            }
            var found = GetComponent<T>();
            foreach (var child in transform.children)
            {
                if (found != null)
                {
                    break;
                }
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                ActiveChanged(value);
            }
        }

        private void ActiveChanged(bool active)
        {
            foreach (var component in components.ToList())
            {
                if (active)
                {
                    EngineLoop.Enable(component);
                }
                else
                {
                    EngineLoop.Send(component, "OnDisable");
                }
            }
            foreach (var child in transform.children.ToList().Where(c => c.gameObject.activeSelf))
            {
                child.gameObject.ActiveChanged(active);
            }
        }
    }

    /// <summary>
    /// The engine's player loop, driven by the host: every object made since the last Reset is in
    /// the scene; a frame sets Time.deltaTime, runs Start before a behaviour's first Update and
    /// Update on every active behaviour, then clears the input. Messages are called by name, as the
    /// engine does; an exception in one is logged and the frame goes on.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static IReadOnlyList<GameObject> Objects => objects;

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy))
            {
                Send(behaviour, "Update");
            }
            Input.Clear();
        }

        /// <summary>
        /// An empty scene and no input, for a fresh start.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            Input.Clear();
            Time.deltaTime = 0;
        }

        internal static void Enable(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
                Send(behaviour, "OnEnable");
            }
        }

        internal static void Send(object target, string message)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
    }

    /// <summary>
    /// All three write to standard error, with a prefix marking the level, instead of to Unity's
    /// console and log.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>
        /// The max is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return source.Next(min, max);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Here it holds whatever the host passes to a frame, not the time measured since the last
        /// frame as in Unity.
        /// </summary>
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Eight keys only, where Unity's KeyCode has many more and numbers them differently.
    /// </summary>
    public enum KeyCode
    {
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow,
        W,
        A,
        S,
        D
    }

    /// <summary>
    /// Holds what the host says the player did for the coming frame: keys and buttons released
    /// and the axes' values. The frame clears it all.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        private static readonly HashSet<string> releasedButtons = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return releasedButtons.Contains(buttonName);
        }

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out var value) ? value : 0;
        }

        public static void ReleaseKey(KeyCode key)
        {
            released.Add(key);
        }

        public static void ReleaseButton(string buttonName)
        {
            releasedButtons.Add(buttonName);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        internal static void Clear()
        {
            released.Clear();
            releasedButtons.Clear();
            axes.Clear();
        }
    }

    public static class Application
    {
        /// <summary>
        /// The StreamingAssets folder beside the program, unless the host or a test points it elsewhere.
        /// </summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static event Action quitting;

        /// <summary>
        /// Only raises quitting; unlike Unity's Quit, the program keeps running.
        /// </summary>
        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>
    /// Public fields only, [NonSerialized] left out; a reference to an engine object is written as
    /// its instance id. Overwriting changes only the fields the text names and replaces lists.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private class FieldResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                // Public fields only: private fields marked SerializeField, which Unity's
                // JsonUtility writes, are left out here.
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsNotSerialized))
                {
                    var property = CreateProperty(field, memberSerialization);
                    property.Readable = true;
                    property.Writable = true;
                    if (typeof(Object).IsAssignableFrom(field.FieldType))
                    {
                        property.Converter = new ReferenceConverter();
                    }
                    properties.Add(property);
                }
                return properties;
            }
        }

        private class ReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                new JObject { ["instanceID"] = ((Object)value).GetInstanceID() }.WriteTo(writer);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                var found = token.Type == JTokenType.Object ? Object.FindByInstanceID((int?)token["instanceID"] ?? 0) : null;
                return objectType.IsInstanceOfType(found) ? found : null;
            }
        }
    }

    /// <summary>
    /// Reads the file a file:// URL names; the text is empty when it can't be read.
    /// </summary>
    public class WWW
    {
        /// <summary>
        /// Reads the whole file at once in the constructor and gives empty text for any URL that is
        /// not a file, whereas Unity's WWW downloads in the background and also fetches web URLs.
        /// </summary>
        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                text = uri.IsFile ? File.ReadAllText(uri.LocalPath) : string.Empty;
            }
            catch (Exception)
            {
                text = string.Empty;
            }
        }

        public string text { get; }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// The sound device's stand-in prints the name of the clip it plays.
    /// </summary>
    public class AudioSource : Component
    {
        public bool loop;
        public AudioClip clip;

        public void Play()
        {
            // Prints the clip's name once per call and ignores loop, where Unity would play the
            // clip and repeat it when loop is set.
            Console.WriteLine("♪ " + clip.name);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }
}
