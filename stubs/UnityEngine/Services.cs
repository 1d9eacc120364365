// Stand-in for the Unity engine's services: input, physics, camera, data, application, screen, log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode { None, Space, A, D, S, W, LeftArrow, RightArrow, UpArrow, DownArrow }

    public struct Touch
    {
        public int fingerId;
    }

    /// <summary>The host sets the mouse and the presses; a press lasts one frame.</summary>
    public static class Input
    {
        static HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        static bool _mouseDown;
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => new Touch();
        public static bool GetMouseButtonDown(int button) => button == 0 && _mouseDown;
        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);
        /// <summary>
        /// Same as GetKeyDown here: a key counts as held only on the frame it was pressed, while
        /// Unity reports it every frame until release.
        /// </summary>
        public static bool GetKey(KeyCode key) => _keys.Contains(key);

        public static void PressMouse() => _mouseDown = true;
        public static void PressKey(KeyCode key) => _keys.Add(key);

        internal static void release()
        {
            _mouseDown = false;
            _keys.Clear();
            EventSystems.EventSystem.pointerOverUI = false;
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Only "Default" and "Selected" are known, with fixed numbers; any other name gives -1, as
        /// Unity gives for an undefined layer.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Selected" ? 8 : layerName == "Default" ? 0 : -1;
    }

    public class Collider : Component { }

    /// <summary>An axis-aligned box at the object's position plus center.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        /// <summary>The nearest active box on the mask's layers that the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            // Only box colliders are tested; Unity's Raycast hits every collider type.
            foreach (BoxCollider box in Engine.liveComponents().OfType<BoxCollider>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                // localScale is not applied to size, unlike Unity, where the box grows with the
                // transform's scale.
                Vector3 c = box.transform.position + box.center;
                // Starting at 0 makes a ray that begins inside a box hit it at its origin; Unity
                // does not detect colliders containing the origin.
                float enter = 0, exit = nearest;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    float o = axis(ray.origin, i), d = axis(ray.direction, i), min = axis(c, i) - axis(box.size, i) / 2, max = min + axis(box.size, i);
                    if (Math.Abs(d) < 1e-6f)
                    {
                        if (o < min || o > max) exit = -1;
                        continue;
                    }
                    float t0 = (min - o) / d, t1 = (max - o) / d;
                    enter = Math.Max(enter, Math.Min(t0, t1));
                    exit = Math.Min(exit, Math.Max(t0, t1));
                }
                if (enter > exit || enter >= nearest) continue;
                nearest = enter;
                hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * enter };
            }
            return hitInfo.collider != null;
        }

        static float axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    /// <summary>Looks straight down: a screen point (x, y) is a ray from (x, 100, y).</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => Engine.liveComponents().OfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, 100, pos.y), Vector3.down);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Random
    {
        static System.Random _random = new System.Random();
        public static int Range(int min, int max) => _random.Next(min, max);
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer }

    public static class Application
    {
        static string _persistentDataPath;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;

        /// <summary>A folder that exists; tests may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get => _persistentDataPath ??= Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "treasure-hunt")).FullName;
            set => _persistentDataPath = Directory.CreateDirectory(value).FullName;
        }
    }

    /// <summary>Kept in prefs.json in the persistent data folder: read at first use there, written at each change.</summary>
    public static class PlayerPrefs
    {
        static string _file;
        static Dictionary<string, string> _prefs;

        static Dictionary<string, string> prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "prefs.json");
                if (file != _file)
                {
                    _file = file;
                    _prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return _prefs;
            }
        }

        static T get<T>(string key, T defaultValue) =>
            prefs.TryGetValue(key, out string v) ? (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
        static void set(string key, object value)
        {
            prefs[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
            File.WriteAllText(_file, JsonSerializer.Serialize(_prefs));
        }
        public static string GetString(string key, string defaultValue = "") => get(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => get(key, defaultValue);
        public static void SetString(string key, string value) => set(key, value);
        public static void SetInt(string key, int value) => set(key, value);
        public static void SetFloat(string key, float value) => set(key, value);
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>A TextAsset for Resources/name.* beside the program, else null.</summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, path + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    /// <summary>Public fields by name; missing keys keep the field defaults.</summary>
    public static class JsonUtility
    {
        static JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, _options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), _options);
    }

    /// <summary>A plain monitor: 640x480 up to 1920x1080, each width once.</summary>
    public static class Screen
    {
        public static Resolution[] resolutions =
            new[] { (640, 480), (800, 600), (1024, 768), (1280, 720), (1366, 768), (1600, 900), (1920, 1080) }
                .Select(r => new Resolution { width = r.Item1, height = r.Item2 }).ToArray();
        public static Resolution currentResolution = resolutions.Last();
        public static bool fullScreen = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
    }
}
