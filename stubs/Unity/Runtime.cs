// Stand-in for Unity's runtime services that src/ calls: Time, Debug, Application, PlayerPrefs (a
// file, like on a device), Resources and assets (data from Assets/, blank placeholders for art),
// Animation (clips with a length, on the simulated clock), AudioSource, Input, SystemInfo and
// SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => Engine.Time;
        public static float deltaTime => Engine.FrameTime * Engine.TimeScale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        /// <summary>
        /// Counts simulated frames times the fixed frame length, unlike Unity, where this is real
        /// elapsed wall-clock time.
        /// </summary>
        public static float realtimeSinceStartup => Engine.Frame * Engine.FrameTime;
        public static float timeSinceLevelLoad => Engine.Time;
        public static int frameCount => Engine.Frame;
        public static float timeScale { get => Engine.TimeScale; set => Engine.TimeScale = value; }
    }

    public static class Debug
    {
        private static readonly bool verbose = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";
        /// <summary>
        /// Prints only when UNITY_LOG is 1, unlike Unity, which always writes to its log.
        /// </summary>
        public static void Log(object message) { if (verbose) Console.Error.WriteLine("[log] " + message); }
        public static void Log(object message, Object context) => Log(message);
        /// <summary>
        /// Warnings go through Log, so they print only when verbose, unlike Unity, which always
        /// logs them.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Engine.Report("[error] " + message);
        public static void LogException(Exception e) => Engine.Report("[exception] " + e);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { WindowsEditor, OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }
    public enum SystemLanguage { English, French, German, Italian, Spanish, Unknown }

    public static class Application
    {
        public static int targetFrameRate = 60;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform => Device.Platform;
        /// <summary>
        /// A fixed language in this stub, unlike Unity, which reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.Italian;
        public static bool isMobilePlatform => Device.Platform == RuntimePlatform.Android || Device.Platform == RuntimePlatform.IPhonePlayer;
        public static string streamingAssetsPath => Path.Combine(Device.AssetsPath, "StreamingAssets");
        public static string dataPath => Device.AssetsPath;
        public static string persistentDataPath => Device.DataPath;
        public static void OpenURL(string url) => Engine.Opened.Add(url);
        /// <summary>
        /// Does nothing in this stub, unlike a Unity player, which quits.
        /// </summary>
        public static void Quit() { }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Device.Id;
        public static string deviceModel => "stand-in";
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;
        private static string loadedFrom;

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != Device.PrefsFile)
                {
                    loadedFrom = Device.PrefsFile;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Every set writes the file at once, unlike Unity, which writes on Save or on
            // quitting.
            Save();
        }

        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(Device.PrefsFile));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Device.PrefsFile, JsonSerializer.Serialize(Values));
        }

        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0);
        public static float GetFloat(string key, float defaultValue) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }
        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(string name, byte[] data) { ownName = name; this.data = data; }
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
    }

    /// <summary>Art is not data: a sprite, clip or texture is a blank placeholder named after the
    /// last part of its path.</summary>
    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
        /// <summary>The sprite's extent in world units (100 pixels a unit; a placeholder is one unit square).</summary>
        public Bounds bounds => new Bounds(Vector3.zero, rect.width > 0 ? new Vector3(rect.width / 100f, rect.height / 100f, 0) : Vector3.one);
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public partial class Texture2D : Texture
    {
        public TextureFormat format = TextureFormat.RGBA32;
        [NonSerialized] private Color32[] pixels;
        /// <summary>Rows from the bottom, as the engine keeps them.</summary>
        internal Color32[] Pixels => pixels ??= new Color32[width * height];
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        public void SetPixels32(Color32[] colors) => Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
        public void Apply() { }
        /// <summary>Copies a block of the active render texture (from its bottom-left) into this one.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            if (from == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < from.width && sy < from.height && dx < width && dy < height)
                        Pixels[dy * width + dx] = from.Pixels[sy * from.width + sx];
                }
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake;
        [NonSerialized] private float endsAt = -1;
        /// <summary>A clip plays for its length on the simulated clock (a looping one until stopped).</summary>
        public bool isPlaying => clip != null && endsAt >= 0 && (loop || Engine.Time < endsAt);
        /// <summary>Plays the clip (no sound here): what was played is recorded for the screen listing.</summary>
        public void Play()
        {
            if (clip == null) return;
            endsAt = Engine.Time + clip.length;
            Engine.Played.Add(clip.name);
        }
        public void Stop() => endsAt = -1;
        /// <summary>
        /// Clears playback like Stop, unlike Unity, where a paused source keeps its position for
        /// UnPause.
        /// </summary>
        public void Pause() => endsAt = -1;
        /// <summary>
        /// Plays and records nothing, unlike Unity, where the clip is heard alongside the current
        /// one.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        /// <summary>No sound is played here, so the output is silence.</summary>
        public void GetOutputData(float[] samples, int channel) => System.Array.Clear(samples, 0, samples.Length);
    }

    public static class Resources
    {
        private static readonly string[] art = { ".png", ".jpg", ".mp3", ".wav", ".mp4", ".prefab" };

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(Path.Combine(Device.AssetsPath, "Resources"), path);
                if (file != null) return Read(file);
                if (type == typeof(TextAsset)) return null;
            }
            string name = path.Split('/').Last();
            if (type == typeof(GameObject))
            {
                var prefab = Engine.prefabs.LastOrDefault(p => p.name == name && !p.destroyed) ?? new GameObject(name, false) { sceneMade = true };
                return prefab;
            }
            // A missing asset of any type other than TextAsset gives a named placeholder, unlike
            // Unity, which returns null.
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = FindDirectory(Path.Combine(Device.AssetsPath, "Resources"), path);
            if (dir == null) return new T[0];
            // Skips image, sound, video and prefab files, unlike Unity, which loads every asset of
            // the requested type.
            return Directory.GetFiles(dir).Where(f => !art.Contains(Path.GetExtension(f).ToLowerInvariant()) && !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal).Select(f => (T)(Object)Read(f)).ToArray();
        }

        /// <summary>The TextAsset that a scene's inspector gives a field: Assets/&lt;field&gt;.*</summary>
        internal static TextAsset LoadAsset(string field)
        {
            string file = FindFile(Device.AssetsPath, field);
            return file == null ? null : Read(file);
        }

        private static TextAsset Read(string file) => new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));

        /// <summary>Unity's asset paths are case-insensitive and have no extension.</summary>
        private static string FindFile(string root, string path)
        {
            string[] parts = path.Split('/');
            string dir = FindDirectory(root, string.Join("/", parts.Take(parts.Length - 1)));
            if (dir == null) return null;
            return Directory.GetFiles(dir).FirstOrDefault(f => !f.EndsWith(".meta") &&
                string.Equals(Path.GetFileNameWithoutExtension(f), parts[^1], StringComparison.OrdinalIgnoreCase));
        }

        private static string FindDirectory(string root, string path)
        {
            string dir = root;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            return Directory.Exists(dir) ? dir : null;
        }
    }

    public class AnimationState
    {
        public string name;
        public float time, speed = 1f, length, weight = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        public float normalizedTime { get => length == 0 ? 0 : time / length; set => time = value * length; }
    }

    public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

    /// <summary>Clips have the length that the scene table gives (or a default) and play on the
    /// simulated clock. Playing an animation on a toast records the toast's text.</summary>
    public class Animation : Behaviour
    {
        private static readonly List<Animation> playing = new List<Animation>();
        [NonSerialized] private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [NonSerialized] private AnimationState current;
        public AnimationClip clip;
        public bool playAutomatically = true;

        public AnimationState this[string clipName]
        {
            get
            {
                if (!states.TryGetValue(clipName, out AnimationState s))
                    states[clipName] = s = new AnimationState { name = clipName, length = Engine.ClipLength(clipName) };
                return s;
            }
        }

        public bool isPlaying => current != null && playing.Contains(this);
        public bool IsPlaying(string clipName) => isPlaying && current.name == clipName;
        public AnimationClip GetClip(string clipName) => new AnimationClip { name = clipName, length = this[clipName].length };

        public bool Play() => Play(current?.name ?? states.Keys.FirstOrDefault() ?? clip?.name ?? name);
        public bool Play(string clipName)
        {
            current = this[clipName];
            current.enabled = true;
            if (current.speed < 0 && current.time <= 0) current.time = current.length;
            if (current.speed >= 0 && current.time >= current.length) current.time = 0;
            if (!playing.Contains(this)) playing.Add(this);
            if (owner != null && owner.name.IndexOf("toast", StringComparison.OrdinalIgnoreCase) >= 0)
                Engine.Toasts.Add(Engine.Toast = string.Join(" ", Show.Texts(owner)));
            // Always returns true, unlike Unity, which returns false when the clip does not exist.
            return true;
        }
        public void Stop()
        {
            playing.Remove(this);
            if (current != null) current.time = 0;
        }
        public void Stop(string clipName)
        {
            if (current?.name == clipName) Stop();
        }
        public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0; }

        internal static void Tick(float dt)
        {
            foreach (Animation a in playing.ToList())
            {
                if (a.destroyed || a.current == null) { playing.Remove(a); continue; }
                AnimationState s = a.current;
                s.time += dt * s.speed;
                // Every clip stops at its end whatever its wrapMode, unlike Unity, where Loop and
                // PingPong keep playing.
                if (s.speed >= 0 && s.time >= s.length || s.speed < 0 && s.time <= 0)
                {
                    s.time = 0;
                    playing.Remove(a);
                }
            }
        }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public bool enabledAnimator = true;
        /// <summary>
        /// Animator calls do nothing in this stub, unlike Unity, which changes state and
        /// parameters.
        /// </summary>
        public void Play(string state) { }
        public void Play(string state, int layer, float normalizedTime) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name => Engine.SceneName;
        public int buildIndex => 0;
        public bool isLoaded => true;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName, null);
        /// <summary>
        /// The mode is ignored, so Additive loads like Single, unlike Unity, which keeps the open
        /// scenes.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);
        public static Scene GetActiveScene() => new Scene();
    }
}
