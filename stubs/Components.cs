// Stand-in for the Unity engine: the components and services that keep the values set on them.
// Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { }
    public class Texture2D : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public bool loop;
        public float minDistance = 1f, pitch = 1f, volume = 1f;
        public int priority = 128;
        /// <summary>The clips played so far; the stand-in's record of what would have been heard.</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();
        public void Play() { isPlaying = true; Played.Add(clip); }
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => Played.Add(clip);
        /// <summary>
        /// volumeScale is ignored in this stub, so a quiet one-shot is recorded the same as a full
        /// one; Unity scales the clip's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => Played.Add(clip);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f, fieldOfView = 60f, nearClipPlane = 0.3f, orthographicSize = 5f;
    }

    public class Light : Behaviour { public float intensity = 1f; }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>There is no camera drawing here, so nothing is seen.</summary>
        public bool isVisible => false;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public int Emitted, Plays;
        public void Emit(int count) => Emitted += count;
        public void Play() => Plays++;
    }

    public class TextMesh : Component { public string text = ""; }

    public static class RenderSettings
    {
        public static Material skybox;
        public static float ambientIntensity = 1f;
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }

    public static class Screen { public static bool fullScreen = true; }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// A fixed string in this stub; Unity reads Application.version from the project's player
        /// settings.
        /// </summary>
        public static string version = "1.0";
    }

    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        internal static void Press(string key) => down.Add(key);
        internal static void Release(string key) => up.Add(key);
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Clear() { EndFrame(); CnControls.CnInputManager.axes.Clear(); }
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyUp(string name) => up.Contains(name);
    }

    /// <summary>Values by key, kept in a file (Path) that Save writes and the next run reads.</summary>
    public static class PlayerPrefs
    {
        static string path = "playerprefs.txt";
        static Dictionary<string, object> values;

        public static string Path
        {
            get => path;
            set { path = value; values = null; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] p = line.Split('\t', 3);
                        if (p.Length < 3) continue;
                        values[p[0]] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                                     : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture)
                                     : (object)p[2];
                    }
                return values;
            }
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => Values.TryGetValue(key, out object v) && v is float f ? f : 0f;
        public static string GetString(string key) => Values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();

        /// <summary>
        /// Values reach the file only when Save is called; Unity also writes PlayerPrefs to storage
        /// when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(path, Values.Select(kv =>
            kv.Key + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
            (kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>As in Unity, the load happens at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public RectTransform rectTransform => (RectTransform)transform;
    }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { }
    public class RawImage : Graphic { }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image => GetComponent<Image>();
    }
    public class Button : Selectable { }
    public class Slider : Selectable
    {
        /// <summary>
        /// In this stub, value is a plain field with no clamping, and the normalizedValue setter
        /// does not clamp either: with minValue 0 and maxValue 10, setting normalizedValue to 1.5
        /// gives value 15. Unity's Slider clamps value to the range in both cases.
        /// </summary>
        public float minValue, maxValue = 1f, value;
        public float normalizedValue
        {
            get => maxValue == minValue ? 0f : (value - minValue) / (maxValue - minValue);
            set => this.value = minValue + value * (maxValue - minValue);
        }
    }
}

namespace CnControls
{
    /// <summary>Stand-in for the CnControls input package: the axes the host or a test has set.</summary>
    public static class CnInputManager
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
    }
}
