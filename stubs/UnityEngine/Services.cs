// Stand-ins for the engine's static services: time, input, screen, application paths and language,
// Resources from the game's folder, PlayerPrefs in memory, logging, scenes and analytics (recorded).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        /// <summary>
        /// Read-only here and taken from the host's frame step, while Unity's fixedDeltaTime can be
        /// set.
        /// </summary>
        public static float fixedDeltaTime { get { return Host.FrameStep; } }
    }

    public static class Input
    {
        internal static bool held, down, up;
        public static Vector3 mousePosition;
        public static int touchCount;
        public static Vector3 acceleration;

        /// <summary>
        /// Only button 0 is answered in this stub, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size in this stub, unlike Unity, which reports the actual screen.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Portuguese, Spanish, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public static string dataPath = AppContext.BaseDirectory;
        static string persistentPath = Path.Combine(Path.GetTempPath(), "game-persistent");
        public static bool isEditor;
        public static int targetFrameRate;
        public static SystemLanguage systemLanguage = FromCulture(CultureInfo.CurrentUICulture);

        /// <summary>
        /// A writable folder that exists, as on a device.
        /// </summary>
        public static string persistentDataPath
        {
            // Settable in this stub, and the folder is created on every read; in Unity the
            // property is read-only.
            get { Directory.CreateDirectory(persistentPath); return persistentPath; }
            set { persistentPath = value; }
        }

        public static SystemLanguage FromCulture(CultureInfo culture)
        {
            switch (culture.TwoLetterISOLanguageName)
            {
                case "en": return SystemLanguage.English;
                case "es": return SystemLanguage.Spanish;
                case "fr": return SystemLanguage.French;
                case "pt": return SystemLanguage.Portuguese;
                case "de": return SystemLanguage.German;
                case "it": return SystemLanguage.Italian;
                case "ja": return SystemLanguage.Japanese;
                case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                default: return SystemLanguage.Unknown;
            }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Any matching file under dataPath/Resources other than a .meta file is read as text and
        /// returned as a TextAsset, so Load&lt;T&gt; gives null for other asset types; Unity loads
        /// the imported asset of its own type.
        /// </summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir))
                return null;
            foreach (string candidate in Directory.GetFiles(dir))
            {
                string found = Path.GetFileName(candidate);
                if (!found.EndsWith(".meta") && (found == file || Path.GetFileNameWithoutExtension(found) == file))
                    return new TextAsset(File.ReadAllText(candidate)) { name = file };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process in this stub, while Unity writes PlayerPrefs
        /// to disk.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return values.TryGetValue(key, out v) ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value) { values[key] = value; }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print(Convert.ToString(message, CultureInfo.InvariantCulture)); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Host.ActiveScene }; }

        /// <summary>
        /// The scene is replaced at the end of the frame, by the builder the host registered for it.
        /// </summary>
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<string> events = new List<string>();

        public static void CustomEvent(string customEventName) { CustomEvent(customEventName, null); }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string text = customEventName;
            if (eventData != null)
                foreach (var pair in eventData)
                    text += " " + pair.Key + "=" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            events.Add(text);
            Host.Print("Analytics: " + text);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        /// <summary>
        /// The snapshot the mixer last moved to, and over how long.
        /// </summary>
        public static AudioMixerSnapshot current;
        public static float transitionTime;

        public AudioMixerSnapshot(string name) { this.name = name; }

        public void TransitionTo(float timeToReach)
        {
            current = this;
            transitionTime = timeToReach;
        }
    }
}

namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class Image : UIBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : UIBehaviour
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Button : UIBehaviour
    {
        public bool interactable = true;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
