// Stand-ins for the engine's built-in components. They keep the state the game sets, so the host
// can read it; nothing is drawn or played, and no contact is computed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Host.sceneObjects)
                {
                    if (g.destroyed || !g.activeInHierarchy || g.tag != "MainCamera")
                        continue;
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            // Ignores the camera's rotation and always treats the camera as orthographic and
            // centred on its position. Unity uses the full view and projection, so results differ
            // for a rotated or perspective camera.
            return new Vector3(
                p.x + (screen.x / Screen.width - 0.5f) * 2f * orthographicSize * Aspect,
                p.y + (screen.y / Screen.height - 0.5f) * 2f * orthographicSize,
                p.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3(
                ((world.x - p.x) / (2f * orthographicSize * Aspect) + 0.5f) * Screen.width,
                ((world.y - p.y) / (2f * orthographicSize) + 0.5f) * Screen.height,
                world.z - p.z);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;

        public void AddForce(Vector2 force)
        {
            if (!isKinematic)
                velocity += force / mass * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        protected virtual Vector3 Extents { get { return Vector3.zero; } }

        public Bounds bounds
        {
            // An axis-aligned box that ignores the transform's rotation. Unity's bounds enclose
            // the rotated shape.
            get { return new Bounds(transform.position + (Vector3)offset, Extents * 2f); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        protected override Vector3 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Abs(Mathf.Abs(s.x) > Mathf.Abs(s.y) ? s.x : s.y);
                return new Vector3(r, r, 0f);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        protected override Vector3 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f, 0f);
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        internal static readonly HashSet<long> ignored = new HashSet<long>();

        static long Key(int a, int b) { return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a; }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
                ignored.Add(Key(layer1, layer2));
            else
                ignored.Remove(Key(layer1, layer2));
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored.Contains(Key(layer1, layer2)); }
    }

    public static class LayerMask
    {
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

        static LayerMask() { ResetLayers(); }

        internal static void ResetLayers()
        {
            layers.Clear();
            layers["Default"] = 0;
            layers["TransparentFX"] = 1;
            layers["Ignore Raycast"] = 2;
            layers["Water"] = 4;
            layers["UI"] = 5;
        }

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Animator : Behaviour
    {
        public readonly HashSet<string> triggers = new HashSet<string>();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public string playedState;

        /// <summary>
        /// A trigger stays set here until ResetTrigger. In Unity it is also cleared when a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { integers[name] = value; }
        public void Play(string stateName) { playedState = stateName; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public readonly List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        /// <summary>
        /// Changes only through Play, Pause, UnPause and Stop, so it stays true after Play. In
        /// Unity it turns false when a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        bool isPaused;

        public void Play() { isPlaying = true; isPaused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void UnPause() { if (isPaused) { isPlaying = true; isPaused = false; } }
        public void Stop() { isPlaying = false; isPaused = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale)); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }
    }
}
