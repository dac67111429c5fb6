// Stand-in for the Unity engine's player loop (UnityEngine): the frame loop, lifecycle calls,
// coroutines, destruction, scenes and prefabs, run headless on simulated time. EngineHost holds the
// few calls the start program and tests need that Unity has no name for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;
        public static readonly List<string> Logs = new List<string>();

        internal static readonly List<GameObject> m_GameObjects = new List<GameObject>();
        internal static readonly List<Component> m_Components = new List<Component>();
        internal static readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<float, Action>> m_Invokes = new List<KeyValuePair<float, Action>>();
        static readonly List<Object> m_DestroyQueue = new List<Object>();
        static readonly List<Component> m_PendingComponents = new List<Component>();
        static readonly Dictionary<string, Action> m_Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> m_Prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, MethodInfo> m_Methods = new Dictionary<string, MethodInfo>();
        static readonly object m_NextFrame = new object();
        static int m_BuildDepth;
        static string m_PendingScene;
        internal static string m_SceneName = "";

        public static void RegisterScene(string name, Action build)
        {
            m_Scenes[name] = build;
        }

        public static void RegisterPrefab(string name, Func<GameObject> build)
        {
            m_Prefabs[name] = build;
        }

        /// <summary>Forgets every object and all engine state, and sets the asset and save folders.</summary>
        public static void Setup(string streamingAssets, string persistentData)
        {
            foreach (var c in m_Components)
            {
                c.m_Destroyed = true;
            }
            foreach (var g in m_GameObjects)
            {
                g.m_Destroyed = true;
            }
            m_Components.Clear();
            m_GameObjects.Clear();
            m_Coroutines.Clear();
            m_Invokes.Clear();
            m_DestroyQueue.Clear();
            m_PendingComponents.Clear();
            m_PendingScene = null;
            m_SceneName = "";
            Logs.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Application.streamingAssetsPath = streamingAssets;
            Application.persistentDataPath = persistentData;
            Screen.width = 768;
            Screen.height = 1136;
            AudioListener.volume = 1;
            Input.Reset();
            EventSystems.EventSystem.current = new EventSystems.EventSystem();
            PlayerPrefs.Load();
        }

        public static void LoadScene(string name)
        {
            Action build;
            if (!m_Scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var g in m_GameObjects.Where(g => g.transform.parent == null && !g.m_DontDestroy).ToList())
            {
                DestroyNow(g);
            }
            m_SceneName = name;
            Build(() => { build(); return 0; });
        }

        internal static void RequestScene(string name)
        {
            if (m_Scenes.ContainsKey(name))
            {
                m_PendingScene = name;
            }
            else
            {
                LoadScene(name);
            }
        }

        public static void PointerDown(Vector2 screen)
        {
            Input.m_Position = screen;
            Input.m_PendingDown = true;
        }

        public static void PointerMove(Vector2 screen)
        {
            Input.m_Position = screen;
        }

        public static void PointerUp()
        {
            Input.m_PendingUp = true;
        }

        /// <summary>Puts a second finger down at screen, or moves it there, or lifts it.</summary>
        public static void SecondFinger(Vector2 screen, bool down)
        {
            Input.m_SecondPosition = screen;
            Input.m_SecondPressed = down;
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            Input.BeginFrame();
            Safe(() => EventSystems.EventSystem.current.Process());
            var behaviours = m_Components.OfType<MonoBehaviour>().ToList();
            // Step calls only Start and Update on behaviours. Unity's frame also runs FixedUpdate
            // and LateUpdate, which nothing here calls.
            foreach (var b in behaviours.Where(b => b.m_Awoken && !b.m_Started && b.isActiveAndEnabled).ToList())
            {
                b.m_Started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.m_Started))
            {
                if (b.isActiveAndEnabled)
                {
                    Call(b, "Update");
                }
            }
            RunCoroutines(false);
            foreach (var inv in m_Invokes.Where(i => i.Key <= Time.time + 1e-4f).ToList())
            {
                m_Invokes.Remove(inv);
                Safe(inv.Value);
            }
            RunCoroutines(true);
            foreach (var d in m_DestroyQueue.ToList())
            {
                m_DestroyQueue.Remove(d);
                DestroyNow(d);
            }
            if (m_PendingScene != null)
            {
                var scene = m_PendingScene;
                m_PendingScene = null;
                LoadScene(scene);
            }
            Time.time += FrameTime;
            Time.frameCount++;
        }

        static void Safe(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = type.FullName + "." + name + "/" + args;
            MethodInfo m;
            if (m_Methods.TryGetValue(key, out m))
            {
                return m;
            }
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            }
            m_Methods[key] = m;
            return m;
        }

        internal static void Call(Component c, string name)
        {
            var m = FindMethod(c.GetType(), name, 0);
            if (m == null)
            {
                return;
            }
            Safe(() =>
            {
                var r = m.Invoke(c, null) as IEnumerator;
                if (r != null)
                {
                    ((MonoBehaviour)c).StartCoroutine(r);
                }
            });
        }

        internal static void ComponentAdded(Component c)
        {
            if (m_BuildDepth > 0)
            {
                c.m_Pending = true;
                m_PendingComponents.Add(c);
            }
            else if (c.gameObject.activeInHierarchy)
            {
                Awaken(c);
            }
        }

        static void Awaken(Component c)
        {
            c.m_Awoken = true;
            if (c is MonoBehaviour)
            {
                Call(c, "Awake");
            }
            var b = c as Behaviour;
            if (b != null && b.isActiveAndEnabled)
            {
                Call(b, "OnEnable");
            }
        }

        internal static T Build<T>(Func<T> build)
        {
            m_BuildDepth++;
            T result;
            try
            {
                result = build();
            }
            finally
            {
                m_BuildDepth--;
            }
            if (m_BuildDepth == 0)
            {
                var pending = m_PendingComponents.ToList();
                m_PendingComponents.Clear();
                foreach (var c in pending)
                {
                    c.m_Pending = false;
                }
                foreach (var c in pending)
                {
                    if (!c.m_Destroyed && !c.m_Awoken && c.gameObject.activeInHierarchy)
                    {
                        Awaken(c);
                    }
                }
            }
            return result;
        }

        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            // Only objects made by a registered prefab builder can be cloned here. Unity's
            // Instantiate also copies any GameObject already in the scene.
            if (ReferenceEquals(original, null) || original.m_PrefabBuilder == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null or not a prefab.");
            }
            return Build(() =>
            {
                var go = original.m_PrefabBuilder();
                if (parent != null)
                {
                    go.transform.SetParent(parent, false);
                }
                return go;
            });
        }

        /// <summary>Runs the lifecycle calls after go's activeInHierarchy may have changed from was.</summary>
        internal static void HierarchyChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now)
            {
                return;
            }
            foreach (var c in Subtree(go.transform, true))
            {
                if (c.m_Pending || c.m_Destroyed)
                {
                    continue;
                }
                var b = c as Behaviour;
                if (now)
                {
                    if (!c.m_Awoken)
                    {
                        Awaken(c);
                    }
                    else if (b != null && b.isActiveAndEnabled)
                    {
                        Call(b, "OnEnable");
                    }
                }
                else if (c.m_Awoken && b != null && b.enabled)
                {
                    Call(b, "OnDisable");
                    foreach (var co in m_Coroutines.Where(x => x.m_Owner == (object)c))
                    {
                        co.m_Done = true;
                    }
                }
            }
        }

        // Components of t and of its descendants that are active in themselves, t's own always.
        static List<Component> Subtree(Transform t, bool self)
        {
            var list = new List<Component>();
            if (!self && !t.gameObject.m_ActiveSelf)
            {
                return list;
            }
            list.AddRange(t.gameObject.m_Components);
            foreach (var c in t.m_Children.ToList())
            {
                list.AddRange(Subtree(c, false));
            }
            return list;
        }

        internal static void QueueDestroy(Object o)
        {
            m_DestroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            var go = o as GameObject;
            var comp = o as Component;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    go.m_ActiveSelf = false;
                    HierarchyChanged(go, true);
                }
                var all = new List<Component>();
                Collect(go.transform, all);
                foreach (var c in all.Where(c => c.m_Awoken && c is MonoBehaviour))
                {
                    Call(c, "OnDestroy");
                }
                foreach (var c in all)
                {
                    c.m_Destroyed = true;
                    c.gameObject.m_Destroyed = true;
                    m_Components.Remove(c);
                    m_GameObjects.Remove(c.gameObject);
                }
                var p = go.transform.parent;
                if (p != null)
                {
                    p.m_Children.Remove(go.transform);
                }
            }
            else if (comp != null && !(comp is Transform))
            {
                var b = comp as Behaviour;
                if (b != null && b.m_Awoken && b.isActiveAndEnabled)
                {
                    Call(b, "OnDisable");
                }
                if (comp.m_Awoken && comp is MonoBehaviour)
                {
                    Call(comp, "OnDestroy");
                }
                comp.m_Destroyed = true;
                comp.gameObject.m_Components.Remove(comp);
                m_Components.Remove(comp);
            }
            else
            {
                o.m_Destroyed = true;
            }
        }

        static void Collect(Transform t, List<Component> all)
        {
            all.AddRange(t.gameObject.m_Components);
            foreach (var c in t.m_Children)
            {
                Collect(c, all);
            }
        }

        internal static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved = false;
                Safe(() => moved = top.MoveNext());
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.m_Done = true;
                    }
                    continue;
                }
                var y = top.Current;
                var wait = y as WaitForSeconds;
                var custom = y as CustomYieldInstruction;
                if (wait != null)
                {
                    co.m_WaitUntil = Time.time + wait.m_Seconds;
                }
                else if (custom != null)
                {
                    if (!custom.keepWaiting)
                    {
                        continue;
                    }
                }
                else if (y is IEnumerator)
                {
                    co.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                co.m_Wait = y ?? m_NextFrame;
                if (!(y is YieldInstruction) && !(y is CustomYieldInstruction))
                {
                    co.m_Wait = m_NextFrame;
                }
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.m_Wait;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= co.m_WaitUntil - 1e-4f;
            }
            if (w is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)w).keepWaiting;
            }
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in m_Coroutines.ToList())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (!co.m_Owner || !co.m_Owner.gameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                }
                else if (Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
            m_Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>Every transform in drawing order: roots in creation order, children depth first.</summary>
        internal static Dictionary<Transform, int> DrawOrder()
        {
            var order = new Dictionary<Transform, int>();
            foreach (var g in m_GameObjects.Where(g => g.transform.parent == null).ToList())
            {
                Number(g.transform, order);
            }
            return order;
        }

        static void Number(Transform t, Dictionary<Transform, int> order)
        {
            order[t] = order.Count;
            foreach (var c in t.m_Children)
            {
                Number(c, order);
            }
        }

        public static string SceneName
        {
            get
            {
                return m_SceneName;
            }
        }
    }
}
