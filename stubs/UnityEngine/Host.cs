// Stand-in for the engine's player loop. It runs the components the way the engine would: lifecycle
// messages, frames with scaled and real time, a gravity step, coroutines, Invoke timers, end-of-frame
// destruction and scene loads. The host (example or test) builds the scene, steps frames, sets the
// pointer and delivers the contacts and animation events that the engine would compute.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameStep = 0.02f;
        public static bool Echo;
        public static readonly List<string> Log = new List<string>();
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string ActiveScene = "";
        public static int Frame { get; private set; }

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static string pendingScene;
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        static readonly List<Action> later = new List<Action>();
        static readonly HashSet<Object> doomed = new HashSet<Object>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>
        /// Empties the scene and puts time, input, preferences and layers back to their start.
        /// </summary>
        public static void Reset(int seed = 0)
        {
            ClearScene();
            Log.Clear();
            ActiveScene = "";
            Frame = 0;
            Time.timeScale = 1f;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.realtimeSinceStartup = 0f;
            Input.held = Input.down = Input.up = false;
            Input.mousePosition = Vector3.zero;
            Input.touchCount = 0;
            Input.acceleration = Vector3.zero;
            PlayerPrefs.values.Clear();
            Physics2D.ignored.Clear();
            LayerMask.ResetLayers();
            Random.InitState(seed);
            UnityEngine.Analytics.Analytics.events.Clear();
            UnityEngine.Audio.AudioMixerSnapshot.current = null;
            UnityEngine.Advertisements.Advertisement.ResetState();
            GoogleMobileAds.Api.InterstitialAd.simulateLoadFailure = GoogleMobileAds.Api.InterstitialAd.simulateLoadPending = false;
        }

        public static void DefineLayer(string name, int layer) { LayerMask.layers[name] = layer; }

        /// <summary>
        /// A GameObject kept out of the scene, as a prefab asset is: it never updates and no Find sees it.
        /// </summary>
        public static GameObject Prefab(string name, Transform parent = null)
        {
            var g = new GameObject(name, false);
            if (parent != null)
                g.transform.SetParentKeepLocal(parent);
            return g;
        }

        /// <summary>
        /// Replaces the scene with the one the registered builder makes, as the engine does on a load.
        /// </summary>
        public static void LoadScene(string name)
        {
            ClearScene();
            ActiveScene = name;
            Scenes[name]();
        }

        static void ClearScene()
        {
            foreach (GameObject g in sceneObjects.ToArray())
                if (g.transform.parent == null)
                    Destroy(g, true);
            sceneObjects.Clear();
            live.Clear();
            coroutines.Clear();
            invokes.Clear();
            later.Clear();
            doomed.Clear();
            pendingScene = null;
        }

        public static void Print(string line)
        {
            Log.Add(line);
            if (Echo)
                Console.WriteLine(line);
        }

        internal static void Later(Action action) { later.Add(action); }

        // ---- Pointer ----

        public static void PointerDown(Vector3 screen)
        {
            Input.mousePosition = screen;
            Input.held = Input.down = true;
        }

        public static void PointerMove(Vector3 screen) { Input.mousePosition = screen; }

        public static void PointerUp()
        {
            Input.held = false;
            Input.up = true;
        }

        // ---- Contacts and animation events ----

        /// <summary>
        /// Sends OnTrigger{phase}2D to both objects with the other's collider, unless either collider is
        /// off or their layers ignore each other.
        /// </summary>
        public static void Trigger(GameObject a, GameObject b, string phase = "Enter")
        {
            Contact(a, b, "OnTrigger" + phase + "2D", c => c);
        }

        public static void Collide(GameObject a, GameObject b, string phase = "Enter")
        {
            Contact(a, b, "OnCollision" + phase + "2D", c => new Collision2D { collider = c });
        }

        static void Contact(GameObject a, GameObject b, string message, Func<Collider2D, object> argument)
        {
            if (!a || !b || !a.activeInHierarchy || !b.activeInHierarchy)
                return;
            Collider2D ca = a.GetComponent<Collider2D>();
            Collider2D cb = b.GetComponent<Collider2D>();
            // Neither isTrigger nor a Rigidbody2D is checked, so any two enabled colliders get
            // either message. Unity sends trigger messages only when one collider is a trigger and
            // collision messages only when neither is, and it needs a Rigidbody2D on at least one
            // of them.
            if (ca == null || cb == null || !ca.enabled || !cb.enabled || Physics2D.GetIgnoreLayerCollision(a.layer, b.layer))
                return;
            a.SendMessage(message, argument(cb));
            if (b)
                b.SendMessage(message, argument(ca));
        }

        // ---- Frames ----

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                RunFrame();
        }

        public static void Run(float seconds)
        {
            Step(Mathf.RoundToInt(seconds / FrameStep));
        }

        static bool Running(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void RunFrame()
        {
            Frame++;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameStep;

            foreach (Action action in later.ToArray())
            {
                later.Remove(action);
                action();
            }

            MonoBehaviour[] snapshot = live.ToArray();
            foreach (MonoBehaviour mb in snapshot)
            {
                if (Running(mb) && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start", new object[0]);
                }
            }
            // FixedUpdate runs exactly once per frame here, even at timeScale 0. Unity runs it on
            // its own fixed timestep, zero or more times per frame, and not while time is stopped.
            foreach (MonoBehaviour mb in snapshot)
                if (Running(mb) && mb.started)
                    Call(mb, "FixedUpdate", new object[0]);

            if (Time.deltaTime > 0f)
            {
                foreach (GameObject g in sceneObjects.ToArray())
                {
                    Rigidbody2D body = g.GetComponent<Rigidbody2D>();
                    if (body == null || g.destroyed || !g.activeInHierarchy || body.isKinematic)
                        continue;
                    // Gravity is integrated once per frame with the scaled frame time, not on
                    // Unity's fixed physics step.
                    body.velocity += Physics2D.gravity * body.gravityScale * Time.deltaTime;
                    g.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                }
            }

            foreach (MonoBehaviour mb in snapshot)
                if (Running(mb) && mb.started)
                    Call(mb, "Update", new object[0]);

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.startedFrame == Frame || Time.time < c.resumeAt)
                    continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (var invoke in invokes.ToArray())
            {
                if (Time.time + 1e-5f < invoke.Item3)
                    continue;
                invokes.Remove(invoke);
                if (!invoke.Item1.destroyed)
                    Call(invoke.Item1, invoke.Item2, new object[0]);
            }

            Input.down = Input.up = false;

            foreach (Object o in doomed.ToArray())
                Destroy(o, true);
            doomed.Clear();

            if (pendingScene != null)
                LoadScene(pendingScene);
        }

        // ---- Lifecycle ----

        internal static void Wake(Component c)
        {
            var b = c as Behaviour;
            if (b == null)
                return;
            if (!b.awake)
            {
                b.awake = true;
                if (b is MonoBehaviour mb)
                    live.Add(mb);
                Call(b, "Awake", new object[0]);
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                Call(b, "OnEnable", new object[0]);
        }

        static IEnumerable<GameObject> Hierarchy(GameObject g)
        {
            yield return g;
            foreach (Transform child in g.transform.children.ToArray())
                foreach (GameObject d in Hierarchy(child.gameObject))
                    yield return d;
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            foreach (GameObject g in Hierarchy(root).ToList())
            {
                if (g != root && !g.activeSelf)
                    continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (nowActive)
                        Wake(c);
                    else if (c is Behaviour b && b.awake && b.enabled)
                        Call(b, "OnDisable", new object[0]);
                }
                if (!nowActive)
                    StopCoroutines(g);
            }
        }

        internal static void StopCoroutines(object owner)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner || c.owner.gameObject == owner)
                    c.done = true;
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
                return;
            if (!immediate)
            {
                doomed.Add(obj);
                return;
            }
            // A component destroyed on its own is only removed. It gets no OnDisable or OnDestroy,
            // both of which Unity sends.
            if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour mb)
                    live.Remove(mb);
                return;
            }
            var go = obj as GameObject;
            if (go == null)
            {
                obj.destroyed = true;
                return;
            }
            bool active = go.inScene && go.activeInHierarchy;
            foreach (GameObject g in Hierarchy(go).ToList())
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (active && g.activeInHierarchy && c is Behaviour b && b.awake && b.enabled)
                        Call(b, "OnDisable", new object[0]);
                }
                StopCoroutines(g);
            }
            // No OnDestroy is sent to anything in the destroyed hierarchy, unlike Unity.
            foreach (GameObject g in Hierarchy(go).ToList())
            {
                g.destroyed = true;
                g.transform.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb)
                        live.Remove(mb);
                }
                sceneObjects.Remove(g);
            }
            go.transform.SetParentKeepLocal(null);
        }

        // ---- Messages by name ----

        static MethodInfo Find(Type type, string name, int arguments)
        {
            var key = Tuple.Create(type, name + "/" + arguments);
            MethodInfo method;
            if (methods.TryGetValue(key, out method))
                return method;
            for (Type t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments);
            methods[key] = method;
            return method;
        }

        internal static object Call(object target, string name, object[] arguments)
        {
            MethodInfo method = Find(target.GetType(), name, arguments.Length);
            if (method == null && arguments.Length == 1)
            {
                method = Find(target.GetType(), name, 0);
                arguments = new object[0];
            }
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a game method escapes to the caller of Step and ends the rest
                // of that frame. Unity logs it and carries on with the other scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // ---- Coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine, startedFrame = Frame };
            // On an inactive object the coroutine never runs and nothing is reported. Unity logs
            // an error in that case.
            if (routine == null || !owner.gameObject.activeInHierarchy)
                return c;
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            var wait = c.routine.Current as WaitForSeconds;
            // Only WaitForSeconds delays the routine. Every other yielded value resumes it on the
            // next frame, including a nested IEnumerator, a Coroutine or WaitForSecondsRealtime.
            // Unity waits for a nested routine to finish, and for real time to pass.
            c.resumeAt = wait != null ? Time.time + wait.seconds : 0f;
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            invokes.Add(Tuple.Create(owner, name, Time.time + time));
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = Clone(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (var pair in pairs)
                CopyFields(pair.Key, pair.Value, map);
            if (position.HasValue)
                copy.transform.position = position.Value;
            if (rotation.HasValue)
                copy.transform.rotation = rotation.Value;
            List<GameObject> all = Hierarchy(copy).ToList();
            foreach (GameObject g in all)
            {
                g.inScene = true;
                sceneObjects.Add(g);
            }
            foreach (GameObject g in all)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        Wake(c);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
            copy.self = source.activeSelf;
            if (source.transform is RectTransform rect)
            {
                var copyRect = new RectTransform { gameObject = copy, sizeDelta = rect.sizeDelta };
                copy.ReplaceTransform(copyRect);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
                if (c is Behaviour b)
                    ((Behaviour)n).enabled = b.enabled;
            }
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, map, pairs).transform.SetParentKeepLocal(copy.transform);
            return copy;
        }

        /// <summary>
        /// Copies what the engine serializes: the game's public and [SerializeField] fields, and the
        /// settings of built-in components. References into the original hierarchy point at the copy.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool builtIn = from.GetType().Assembly == typeof(Host).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !Serializable(f.FieldType))
                        continue;
                    if (!builtIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type type)
        {
            if (type.IsArray)
                return Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && !type.IsGenericType) || type.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(type);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            // Instances of [Serializable] classes come back as the same reference, so the original
            // and the clone share them. Unity gives the clone its own copies.
            return value;
        }
    }
}
