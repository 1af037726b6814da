// Stand-in for the Unity engine (UnityEngine): the player loop, time, resources, level loading
// and the log. Engine.Frame, Engine.Run, Engine.Reset and Resources.Add are the host's surface,
// which Unity itself lacks; everything else is Unity's own API as the scripts call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float rate;
        }

        const double Epsilon = 1e-5;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal static double time, levelTime, fixedLeft;
        internal static int frame;

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            time += deltaTime;
            levelTime += deltaTime;
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.isOn && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            for (fixedLeft += deltaTime; fixedLeft >= Time.fixedDeltaTime - Epsilon; fixedLeft -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                foreach (GameObject go in objects.ToArray())
                {
                    Rigidbody rb = go.GetComponent<Rigidbody>();
                    if (rb != null && !rb.isKinematic && go.InScene && go.activeInHierarchy)
                    {
                        // Moves each body by its velocity alone. Unlike Unity's physics step, this
                        // applies no gravity, drag or collisions.
                        go.transform.position += rb.velocity * Time.fixedDeltaTime;
                    }
                }
            }
            Time.deltaTime = deltaTime;
            Each("Update");
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed || !invokes.Contains(i))
                {
                    invokes.Remove(i);
                }
                else if (time + Epsilon >= i.due)
                {
                    if (i.rate < 0)
                    {
                        invokes.Remove(i);
                    }
                    i.due += i.rate;
                    Call(i.owner, i.method);
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && frame >= c.wakeFrame && time + Epsilon >= c.wakeTime)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            Each("LateUpdate");
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
        }

        /// <summary>Runs frames of 1/60 s for the given number of seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                Frame(1f / 60f);
            }
        }

        /// <summary>Empties the scene and the assets, and resets time.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            doomed.Clear();
            Resources.assets.Clear();
            time = levelTime = fixedLeft = 0;
            frame = 0;
            Time.deltaTime = 0;
            Application.loadedLevelName = string.Empty;
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.InScene)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is MonoBehaviour mb)
                        {
                            list.Add(mb);
                        }
                    }
                }
            }
            return list;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.isOn && mb.started && !mb.destroyed)
                {
                    Call(mb, message);
                }
            }
        }

        static MethodInfo Find(Type type, string name, object arg, bool withArg)
        {
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ParameterInfo[] p = m.GetParameters();
                    if (m.Name == name && (withArg
                        ? p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg))
                        : p.Length == 0))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>Calls a message with no parameter, private ones included, if the script has it.</summary>
        internal static void Call(MonoBehaviour mb, string message)
        {
            string key = mb.GetType().FullName + "." + message;
            if (!messages.TryGetValue(key, out MethodInfo m))
            {
                messages[key] = m = Find(mb.GetType(), message, null, false);
            }
            if (m != null)
            {
                Invoke(mb, m, null);
            }
        }

        /// <summary>SendMessage on one object: every script's method of that name whose one parameter
        /// takes the value, else one with no parameter. Tells whether any script received it.</summary>
        internal static bool Send(GameObject go, string message, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    MethodInfo m = Find(mb.GetType(), message, value, true);
                    if (m != null)
                    {
                        Invoke(mb, m, new object[] { value });
                    }
                    else if ((m = Find(mb.GetType(), message, null, false)) != null)
                    {
                        Invoke(mb, m, null);
                    }
                    received |= m != null;
                }
            }
            return received;
        }

        /// <summary>Brings a component's Awake, OnEnable and OnDisable up to date with its object's state.</summary>
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.InScene)
            {
                return;
            }
            bool live = mb.gameObject.activeInHierarchy;
            if (live && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool on = live && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy;
            if (on != mb.isOn)
            {
                mb.isOn = on;
                Call(mb, on ? "OnEnable" : "OnDisable");
            }
            if (!mb.gameObject.activeInHierarchy)
            {
                coroutines.ForEach(r => r.done |= r.owner == mb);
            }
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Refresh(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.wakeFrame = frame + 1;
            // Only WaitForSeconds delays past the next frame. Any other yielded value resumes one
            // frame later, including a nested coroutine, for which Unity instead waits until it
            // finishes.
            c.wakeTime = c.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = time + delay, rate = rate });
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !doomed.Contains(obj))
            {
                doomed.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyNow(c);
                }
                go.transform.Detach();
                objects.Remove(go);
                go.destroyed = true;
                go.transform.destroyed = true;
                return;
            }
            if (obj is MonoBehaviour mb)
            {
                if (mb.isOn)
                {
                    mb.isOn = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
                coroutines.ForEach(r => r.done |= r.owner == mb);
            }
            if (obj is Component component && !(obj is Transform))
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = !(obj is Transform);
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    Serialization.CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            Refresh(copy);
            return map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(made);
                    map[c] = made;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.SetParentLocal(copy.transform);
            }
            return copy;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 s and read-only in this stub. Unity uses the same default but lets scripts
        /// set it.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return (float)Engine.time; } }
        public static float timeSinceLevelLoad { get { return (float)Engine.levelTime; } }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host surface: puts an asset where Load finds it. A GameObject becomes a prefab:
        /// it leaves the scene and gets no more calls.</summary>
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject go)
            {
                go.isAsset = true;
            }
        }

        public static Object Load(string path)
        {
            assets.TryGetValue(path, out Object asset);
            return asset;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    /// <summary>
    /// Only three values. Unity's enum names many more platforms.
    /// </summary>
    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = string.Empty;
        /// <summary>
        /// Always false in this stub. In Unity it is true while a level is loading.
        /// </summary>
        public static bool isLoadingLevel { get { return false; } }
        /// <summary>
        /// Always LinuxPlayer, whatever the machine. Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>Destroys every object not kept with DontDestroyOnLoad; there are no scenes to load here.</summary>
        public static void LoadLevel(string name)
        {
            // Destroys the root objects at once and creates none for the named scene. Unity loads
            // that scene's contents.
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.InScene && go.transform.parent == null && !go.keep)
                {
                    Engine.DestroyNow(go);
                }
            }
            loadedLevelName = name;
            Engine.levelTime = 0;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output. Unity writes to its console and player log.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }

        /// <summary>
        /// Internal in this stub, while Unity's Debug.LogError is public to scripts.
        /// </summary>
        internal static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }
}
