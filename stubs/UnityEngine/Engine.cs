// The stand-in's driver, in place of the Unity player loop: the host and the tests register scene
// builders and prefabs, set the data folders, step frames and press keys through it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static int loading;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> to_destroy = new List<Object>();
        static Dictionary<string, Action> scene_builders = new Dictionary<string, Action>();
        internal static Dictionary<string, List<GameObject>> prefabs = new Dictionary<string, List<GameObject>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string scene_to_load;
        static AsyncOperation load_operation;
        static int next_scene_handle = 1;
        static float fixed_time_left;

        internal const int dont_destroy_scene = -1;
        internal static Scene active_scene = new Scene("", 0);

        /// <summary>
        /// Everything logged (print, errors, opened URLs, exceptions thrown by scripts), in order.
        /// </summary>
        public static List<string> Log = new List<string>();
        /// <summary>
        /// When set, log lines are also written to standard error.
        /// </summary>
        public static bool EchoLog;
        public static bool QuitRequested;

        /// <summary>
        /// Forgets every object, scene, prefab, coroutine, key and handler, as a fresh start.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            to_destroy.Clear();
            scene_builders.Clear();
            prefabs.Clear();
            scene_to_load = null;
            load_operation = null;
            loading = 0;
            fixed_time_left = 0;
            active_scene = new Scene("", 0);
            Log.Clear();
            QuitRequested = false;
            SceneManager.ClearHandlers();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Screen.Reset();
            PlayerPrefs.Reload();
        }

        public static void SetDataFolders(string persistentDataPath, string streamingAssetsPath)
        {
            System.IO.Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath.Replace('\\', '/');
            Application.streamingAssetsPath = streamingAssetsPath.Replace('\\', '/');
            PlayerPrefs.Reload();
        }

        /// <summary>
        /// Runs the code that makes objects as a scene loader would: their Awake and OnEnable come
        /// after it has returned, once all their fields are set.
        /// </summary>
        public static void Build(Action build)
        {
            loading++;
            build();
            loading--;
            if (loading == 0)
            {
                WakePending();
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            scene_builders[name] = build;
        }

        /// <summary>
        /// Takes an object (and its children) out of the scenes: a prefab that Instantiate copies.
        /// </summary>
        public static GameObject Asset(GameObject go)
        {
            MarkAsset(go);
            return go;
        }

        /// <summary>
        /// A prefab that Resources.LoadAll(folder) returns, in the order of registration.
        /// </summary>
        public static GameObject RegisterPrefab(string folder, GameObject prefab)
        {
            List<GameObject> list;
            if (!prefabs.TryGetValue(folder, out list))
            {
                list = new List<GameObject>();
                prefabs[folder] = list;
            }
            list.Add(Asset(prefab));
            return prefab;
        }

        internal static void MarkAsset(GameObject go)
        {
            foreach (GameObject g in GameObject.TreeOf(go))
            {
                g.is_asset = true;
                objects.Remove(g);
            }
        }

        /// <summary>
        /// The active objects that have no parent, in the order they were made.
        /// </summary>
        public static GameObject[] Roots()
        {
            return objects.FindAll(go => go.transform.parent == null && go.activeSelf).ToArray();
        }

        // ---- frames ----

        public static void Frames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
            {
                Step(dt);
            }
        }

        /// <summary>
        /// One frame: input, Start, the fixed steps with physics, Update, coroutines, then the end
        /// of the frame (end-of-frame waits, destruction, a pending scene load).
        /// </summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.BeginFrame(dt);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            fixed_time_left += Time.deltaTime;
            while (fixed_time_left >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixed_time_left -= Time.fixedDeltaTime;
                Time.in_fixed_step = true;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.started && mb.isActiveAndEnabled)
                    {
                        Call(mb, "FixedUpdate");
                    }
                }
                Physics.Simulate(Time.fixedDeltaTime);
                Time.in_fixed_step = false;
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    Call(mb, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && !c.EndOfFrame && c.Ready())
                {
                    c.Advance();
                }
            }
            EndFrame();
        }

        static void EndFrame()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.EndOfFrame)
                {
                    c.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
            // Destruction happens after the end-of-frame coroutines have run, so they still see
            // objects destroyed earlier in the frame; Unity finishes such destruction before
            // rendering, which is before WaitForEndOfFrame resumes.
            DestroyDue();
            Input.EndFrame();
            if (scene_to_load != null)
            {
                string name = scene_to_load;
                scene_to_load = null;
                DoLoadScene(name);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        all.Add(mb);
                    }
                }
            }
            return all;
        }

        // ---- lifecycle ----

        internal static void Wake(MonoBehaviour mb)
        {
            // While a scene or a copy is being built, Awake waits for WakePending or WakeTree.
            if (mb.awoken || loading > 0)
            {
                return;
            }
            mb.awoken = true;
            Object.FillSerializedDefaults(mb);
            Call(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable");
            }
        }

        static void WakePending()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.awoken)
                        {
                            Wake(mb);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An object became active: Awake for what never woke, OnEnable for the rest.
        /// </summary>
        internal static void WakeTree(GameObject root)
        {
            if (loading > 0 || !root.activeInHierarchy)
            {
                return;
            }
            foreach (GameObject go in GameObject.TreeOf(root))
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        if (!mb.awoken)
                        {
                            Wake(mb);
                        }
                        else if (mb.enabled)
                        {
                            Call(mb, "OnEnable");
                        }
                    }
                }
            }
        }

        internal static void DisableTree(GameObject root)
        {
            foreach (GameObject go in GameObject.TreeOf(root))
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && mb.enabled)
                    {
                        Call(mb, "OnDisable");
                    }
                }
                foreach (Coroutine co in coroutines)
                {
                    if (co.owner != null && co.owner.gameObject == go)
                    {
                        co.done = true;
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                to_destroy.Add(obj);
            }
        }

        // What is destroyed while these go (from OnDestroy) waits for the next frame's end.
        static void DestroyDue()
        {
            List<Object> due = to_destroy;
            to_destroy = new List<Object>();
            foreach (Object obj in due)
            {
                DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DisableTree(go);
                List<GameObject> tree = GameObject.TreeOf(go);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken)
                        {
                            Call(mb, "OnDestroy");
                        }
                    }
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                    objects.Remove(g);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken && c.gameObject.activeInHierarchy)
                {
                    if (mb.enabled)
                    {
                        Call(mb, "OnDisable");
                    }
                    Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[key] = found;
            return found;
        }

        /// <summary>
        /// The handler a message of this name would reach on the component, or null.
        /// </summary>
        public static MethodInfo Handler(MonoBehaviour mb, string name)
        {
            return FindMethod(mb.GetType(), name);
        }

        /// <summary>
        /// The parameters set on the animator, by name.
        /// </summary>
        public static IDictionary<string, bool> Parameters(Animator animator)
        {
            return animator.parameters;
        }

        internal static bool Call(MonoBehaviour mb, string name)
        {
            return Invoke(mb, name, null);
        }

        static bool Invoke(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return false;
            }
            object[] args = new object[0];
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg == null && pt.IsValueType)
                {
                    arg = Activator.CreateInstance(pt);
                }
                args = new object[] { arg };
            }
            try
            {
                object result = m.Invoke(mb, args);
                if (result is System.Collections.IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                LogException(e);
            }
            return true;
        }

        /// <summary>
        /// Sends a message to every script on the object, private handlers too.
        /// </summary>
        internal static bool Send(GameObject go, string name, object arg, bool needs_active)
        {
            if (go.destroyed || (needs_active && !go.activeInHierarchy))
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    received |= Invoke(mb, name, arg);
                }
            }
            return received;
        }

        // ---- scenes ----

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            if (!scene_builders.ContainsKey(name))
            {
                LogMessage("error: Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            scene_to_load = name;
            load_operation = op;
        }

        static void DoLoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.scene_handle != dont_destroy_scene && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            active_scene = new Scene(name, next_scene_handle++);
            Build(scene_builders[name]);
            if (load_operation != null)
            {
                load_operation.isDone = true;
                load_operation = null;
            }
            SceneManager.RaiseSceneLoaded(active_scene);
        }

        // ---- input ----

        public static void Press(KeyCode key)
        {
            Input.Press(key);
        }

        public static void Hold(KeyCode key)
        {
            Input.Hold(key);
        }

        public static void Release(KeyCode key)
        {
            Input.Release(key);
        }

        public static void MoveMouse(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
        }

        public static void Scroll(float delta)
        {
            Input.ScrollBy(delta);
        }

        // ---- application ----

        internal static void Quit()
        {
            foreach (GameObject go in objects.ToArray())
            {
                Send(go, "OnApplicationQuit", null, false);
            }
            // Quitting sends only OnApplicationQuit and sets the flag that stops Frames. Objects
            // are not destroyed, so no OnDisable or OnDestroy follows, whereas Unity sends both
            // after OnApplicationQuit.
            QuitRequested = true;
        }

        public static void LogMessage(string line)
        {
            Log.Add(line);
            if (EchoLog)
            {
                Console.Error.WriteLine(line);
            }
        }

        internal static void LogException(Exception e)
        {
            LogMessage("error: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }
}
