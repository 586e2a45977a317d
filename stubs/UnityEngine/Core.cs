// Stand-in for Unity's core types: math, time, screen, application, logging, camera, assets and async operations.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public static class Mathf
    {
        /// <summary>
        /// Only the int overload exists here; Unity's Mathf also clamps floats.
        /// </summary>
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, whereas Unity reports the real display or window
        /// size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        /// <summary>
        /// Always true here, unlike Unity, where it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;

        /// <summary>The host may point it elsewhere; by default a folder beside the program.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        public static event Action<string, string, LogType> logMessageReceived;

        /// <summary>
        /// The stack trace argument is always empty here; Unity passes the message's stack trace
        /// text.
        /// </summary>
        internal static void Log(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);

        public static void Quit()
        {
            // Here quitting only calls OnApplicationQuit on each component found and the program
            // goes on, whereas Unity's Quit shuts the player down.
            foreach (var c in Object.FindObjectsOfType<Component>()) c.Call("OnApplicationQuit");
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum LogOption { None, NoStacktrace }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);

        /// <summary>The stand-in keeps no stack traces, so the option changes nothing here.</summary>
        public static void LogFormat(LogType type, LogOption option, Object context, string format, params object[] args) => Write(type, string.Format(format, args));

        private static void Write(LogType type, object message)
        {
            Console.WriteLine(type == LogType.Log ? $"{message}" : $"{type}: {message}");
            Application.Log($"{message}", type);
        }
    }

    /// <summary>An orthographic camera looking down z, centred on its position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        private float PixelsPerUnit => Screen.height / (2 * this.orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = this.transform.position;
            return new Vector3((p.x - c.x) * this.PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * this.PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var c = this.transform.position;
            return new Vector3((s.x - Screen.width / 2f) / this.PixelsPerUnit + c.x, (s.y - Screen.height / 2f) / this.PixelsPerUnit + c.y, s.z + c.z);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object { }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        internal byte[] bytes;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AsyncOperation
    {
        internal readonly TaskCompletionSource<bool> done = new TaskCompletionSource<bool>();
        public bool isDone => this.done.Task.IsCompleted;
        public float progress { get; internal set; }

        internal void Finish()
        {
            this.progress = 1;
            this.done.TrySetResult(true);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class AsyncOperationAwaitableExtensions
    {
        public static TaskAwaiter<bool> GetAwaiter(this AsyncOperation operation) => operation.done.Task.GetAwaiter();
    }

    /// <summary>Loads from the Resources folder beside the running program.</summary>
    public static class Resources
    {
        private static readonly System.Collections.Generic.Dictionary<string, Object> loaded = new System.Collections.Generic.Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        private static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path, file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (loaded.TryGetValue(key, out var asset)) return asset;
            string text = new[] { ".json", ".txt" }.Select(e => file + e).FirstOrDefault(File.Exists);
            if (type == typeof(TextAsset) && text != null) asset = new TextAsset(File.ReadAllText(text));
            // A sprite here is an empty object that only marks that a .png exists; Unity would
            // give the imported image.
            if (type == typeof(Sprite) && File.Exists(file + ".png")) asset = new Sprite();
            if (type == typeof(GameObject) && File.Exists(file + ".prefab")) asset = Prefab.Read(File.ReadAllText(file + ".prefab"));
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            return loaded[key] = asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest();
            EngineLoop.Run(LoadNextFrame(request, path, typeof(T)));
            return request;
        }

        private static IEnumerator LoadNextFrame(ResourceRequest request, string path, Type type)
        {
            yield return null;
            request.asset = Load(path, type);
            request.Finish();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            loaded.Clear();
            var operation = new AsyncOperation();
            operation.Finish();
            return operation;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>No scene files: the named scene becomes current and sceneLoaded is raised.</summary>
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            EngineLoop.Run(Loading(operation, sceneName));
            return operation;
        }

        private static IEnumerator Loading(AsyncOperation operation, string sceneName)
        {
            for (; operation.progress < 0.9f; operation.progress += 0.3f) yield return null;
            LoadScene(sceneName);
            operation.Finish();
        }
    }
}
