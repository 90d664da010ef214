// Stand-in for the Unity engine: time, input, saved preferences, resources, physics queries,
// rendering, audio and settings. Rendering, audio and settings only keep what is set on them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, realtimeSinceStartup, timeScale = 1, fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition, position;
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Every button reads as up and every axis as 0 in this stub, whereas Unity reads the
        /// device; only touches put in the list reach the scripts.
        /// </summary>
        public static bool GetMouseButton(int button) => false;
        public static float GetAxis(string axisName) => 0;
    }

    /// <summary>Keeps its values in a plain text file, one "key=value" a line, written at every change.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string path = "PlayerPrefs.txt";

        internal static void Open(string file)
        {
            path = file;
            values.Clear();
            if (File.Exists(path))
                foreach (var line in File.ReadAllLines(path))
                    if (line.IndexOf('=') > 0) values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
        }

        static void Set(string key, string value)
        {
            values[key] = value;
            File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }

        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static void DeleteAll() { values.Clear(); File.WriteAllText(path, ""); }
    }

    public class AsyncOperation { }

    public static class Resources
    {
        public static Object Load(string path) => EngineHost.resources.TryGetValue(path, out var o) ? o : null;
        /// <summary>
        /// Nothing is unloaded in this stub, whereas Unity frees the assets that are no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// An empty body here, whereas Unity unloads the bundles that are loaded.
        /// </summary>
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min => center - size / 2;
        public Vector3 max => center + size / 2;
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        public float SqrDistance(Vector3 p)
        {
            var q = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return (p - q).sqrMagnitude;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        /// <summary>The box in world space, following the object's position, rotation and scale.</summary>
        public override Bounds bounds
        {
            get
            {
                var pts = new List<Vector3>();
                for (int i = 0; i < 8; i++)
                    pts.Add(transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
                var mn = new Vector3(pts.Min(p => p.x), pts.Min(p => p.y), pts.Min(p => p.z));
                var mx = new Vector3(pts.Max(p => p.x), pts.Max(p => p.y), pts.Max(p => p.z));
                return new Bounds((mn + mx) / 2, mx - mn);
            }
        }
    }

    public static class Physics
    {
        /// <summary>The active colliders whose bounds touch the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            ((Collider[])Object.FindObjectsOfType(typeof(Collider))).Where(c => c.enabled && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
    }

    public class Rigidbody : Component { public bool isKinematic; }

    public class ConfigurableJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 connectedAnchor;
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Cubemap : Texture { }
    public class Sprite : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader in this stub, unlike Unity, which gives null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Keeps the textures, colours, floats, keywords and shader set on it.</summary>
    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader;
            props = new Dictionary<string, object>(source.props); keywords = new HashSet<string>(source.keywords);
        }
        public void SetTexture(string prop, Texture t) => props[prop] = t;
        public Texture GetTexture(string prop) => props.TryGetValue(prop, out var v) ? v as Texture : null;
        public void SetColor(string prop, Color c) => props[prop] = c;
        public Color GetColor(string prop) => props.TryGetValue(prop, out var v) && v is Color c ? c : default;
        public void SetFloat(string prop, float f) => props[prop] = f;
        public float GetFloat(string prop) => props.TryGetValue(prop, out var v) && v is float f ? f : 0;
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool ownMaterial;
        public Material sharedMaterial { get => sharedMaterials.FirstOrDefault(); set => sharedMaterials = new[] { value }; }

        /// <summary>Gives this renderer its own copy of the shared material on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null) { sharedMaterials = new[] { new Material(sharedMaterial) }.Concat(sharedMaterials.Skip(1)).ToArray(); ownMaterial = true; }
                return sharedMaterial;
            }
        }
        internal override void Cloned() { base.Cloned(); ownMaterial = false; }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, farClipPlane = 1000;
        public int cullingMask = -1;
        public static Camera main => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
        /// <summary>
        /// Nothing is drawn into the cubemap here and true is returned, while Unity renders the
        /// scene into its six faces.
        /// </summary>
        public bool RenderToCubemap(Cubemap cubemap) => true;
    }

    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour { public LightShadows shadows; }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play here needs no clip, and isPlaying stays true for good; Unity returns false when
        /// there is no clip to play and stops once the clip ends.
        /// </summary>
        public bool Play() => isPlaying = true;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop, mute;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public static class AudioListener { public static float volume = 1; }

    public static class Screen
    {
        public static int width = 1920, height = 1080, sleepTimeout;
        /// <summary>
        /// The size changes at once here and the full-screen flag is ignored, whereas Unity
        /// switches once the current frame has finished.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class QualitySettings
    {
        internal static int level;
        public static int antiAliasing;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
    }

    public static class RenderSettings { public static float reflectionIntensity = 1; }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// A fixed platform, and never the editor, whatever machine runs the code, unlike Unity,
        /// which reports the one it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
    }

    public static class LayerMask
    {
        // The engine's own layers, then the ones the game's project settings add.
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Road", "PlayerBlock", "World", "Props", "Buildings", "Tree", "FarPlane" };
        public static int NameToLayer(string name) => Array.IndexOf(layers, name);
    }

    /// <summary>Sign-in is a service that is not rebuilt: no user is signed in, and reports answer false.</summary>
    public static class Social
    {
        class LocalUser : ILocalUser { public bool authenticated => false; public Texture2D image => null; }
        public static ILocalUser localUser { get; } = new LocalUser();
        public static void ReportScore(long score, string board, Action<bool> callback) => callback(false);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback(false);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        Texture2D image { get; }
    }
}
