// Stand-in for Unity's object model (UnityEngine): Object, GameObject, components, MonoBehaviour with
// its lifecycle, coroutines and Invoke, Transform/RectTransform, Time and Debug. Run headless by
// EngineHost; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object o)
        {
            return o is Object && this == (Object)o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object o)
        {
            if (o)
            {
                EngineHost.QueueDestroy(o);
            }
        }

        public static void DestroyImmediate(Object o, bool allowDestroyingAssets = false)
        {
            if (o)
            {
                EngineHost.DestroyNow(o);
            }
        }

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            return EngineHost.Instantiate(original, parent);
        }

        /// <summary>
        /// Sets the flag on any game object, even a child; Unity honours DontDestroyOnLoad only for
        /// root game objects and warns when it is called on one that is not a root.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            var go = o as GameObject ?? ((Component)o).gameObject;
            go.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Only components are searched, so asking for GameObject gives an empty array here, while
        /// Unity returns the active game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.m_Components.OfType<T>().Where(c => ((Component)(Object)c).gameObject.activeInHierarchy).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        internal Func<GameObject> m_PrefabBuilder;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            EngineHost.m_GameObjects.Add(this);
            m_Transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(m_Transform);
            foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(t);
            }
        }

        internal GameObject(Func<GameObject> prefabBuilder, string name)
        {
            this.name = name;
            m_PrefabBuilder = prefabBuilder;
        }

        public Transform transform
        {
            get
            {
                return m_Transform;
            }
        }

        public GameObject gameObject
        {
            get
            {
                return this;
            }
        }

        public bool activeSelf
        {
            get
            {
                return m_ActiveSelf;
            }
        }

        public bool activeInHierarchy
        {
            get
            {
                return m_ActiveSelf && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            EngineHost.HierarchyChanged(this, was);
        }

        void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineHost.m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(UI.Graphic).IsAssignableFrom(type) && !(m_Transform is RectTransform))
            {
                m_Transform.ReplaceWith(new RectTransform());
            }
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            EngineHost.ComponentAdded(c);
            return c;
        }

        internal void ReplaceComponent(Component old, Component now)
        {
            m_Components[m_Components.IndexOf(old)] = now;
            EngineHost.m_Components[EngineHost.m_Components.IndexOf(old)] = now;
            now.m_GameObject = this;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                Collect(m_Transform, includeInactive, list);
            }
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            list.AddRange(t.gameObject.m_Components.OfType<T>());
            foreach (var c in t.m_Children)
            {
                if (includeInactive || c.gameObject.m_ActiveSelf)
                {
                    Collect(c, includeInactive, list);
                }
            }
        }

        /// <summary>
        /// Every ancestor is searched, whether active or not, while Unity's GetComponentInParent
        /// returns by default only components on active game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        /// <summary>
        /// If no component has the method, nothing happens and nothing is logged, while Unity's
        /// default SendMessage (RequireReceiver) logs an error when no receiver is found.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in m_Components.OfType<MonoBehaviour>().ToArray())
            {
                var m = EngineHost.FindMethod(c.GetType(), methodName, 1);
                var m0 = EngineHost.FindMethod(c.GetType(), methodName, 0);
                if (m != null)
                {
                    m.Invoke(c, new[] { value });
                }
                else if (m0 != null)
                {
                    m0.Invoke(c, null);
                }
            }
        }

        public void SendMessageUpwards(string methodName, object value = null)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                t.gameObject.SendMessage(methodName, value);
            }
        }

        /// <summary>
        /// The whole argument is compared with each name, so a path containing '/' matches only an
        /// object named exactly that, while Unity's GameObject.Find walks such a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return EngineHost.m_GameObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Pending;

        public GameObject gameObject
        {
            get
            {
                return m_GameObject;
            }
        }

        public Transform transform
        {
            get
            {
                return m_GameObject.transform;
            }
        }

        public override string name
        {
            get
            {
                return m_GameObject.name;
            }
            set
            {
                m_GameObject.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            m_GameObject.SendMessage(methodName, value);
        }

        public void SendMessageUpwards(string methodName, object value = null)
        {
            m_GameObject.SendMessageUpwards(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                if (value == m_Enabled)
                {
                    return;
                }
                m_Enabled = value;
                if (m_Awoken && !m_Destroyed && gameObject.activeInHierarchy)
                {
                    EngineHost.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get
            {
                return m_Enabled && !m_Destroyed && gameObject.activeInHierarchy;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get
            {
                return null;
            }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitUntil;
        internal bool m_Done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = this };
            co.m_Stack.Push(routine);
            EngineHost.m_Coroutines.Add(co);
            EngineHost.Advance(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in EngineHost.m_Coroutines.Where(c => c.m_Owner == (object)this))
            {
                co.m_Done = true;
            }
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.m_Invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () =>
            {
                if (this)
                {
                    EngineHost.Call(this, methodName);
                }
            }));
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal void ReplaceWith(Transform t)
        {
            t.m_LocalPosition = m_LocalPosition;
            t.m_LocalRotation = m_LocalRotation;
            t.m_LocalScale = m_LocalScale;
            t.m_Parent = m_Parent;
            t.m_Children = m_Children;
            foreach (var c in m_Children)
            {
                c.m_Parent = t;
            }
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
            }
            gameObject.m_Transform = t;
            gameObject.ReplaceComponent(this, t);
        }

        public Vector3 localPosition
        {
            get
            {
                return m_LocalPosition;
            }
            set
            {
                m_LocalPosition = value;
            }
        }

        public Quaternion localRotation
        {
            get
            {
                return m_LocalRotation;
            }
            set
            {
                m_LocalRotation = value;
            }
        }

        public Vector3 localScale
        {
            get
            {
                return m_LocalScale;
            }
            set
            {
                m_LocalScale = value;
            }
        }

        public Vector3 localEulerAngles
        {
            get
            {
                return m_LocalRotation.eulerAngles;
            }
            set
            {
                m_LocalRotation = Quaternion.Euler(value);
            }
        }

        public Quaternion rotation
        {
            get
            {
                return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            }
            set
            {
                m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
            }
        }

        public Vector3 position
        {
            get
            {
                return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            }
            set
            {
                m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var d = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public Transform parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                SetParent(value, true);
            }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == m_Parent)
            {
                return;
            }
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineHost.HierarchyChanged(gameObject, was);
        }

        public int childCount
        {
            get
            {
                return m_Children.Count;
            }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        /// <summary>
        /// A root transform gives 0 here, while in Unity it gives the object's index among the
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex()
        {
            return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
            {
                return;
            }
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Math.Min(index, m_Parent.m_Children.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void Rotate(float x, float y, float z)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(x, y, z);
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// Read and written as the local position's x and y, with no regard to anchors or pivot,
        /// while in Unity it is measured from the anchor reference point to the pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get
            {
                return localPosition;
            }
            set
            {
                localPosition = new Vector3(value.x, value.y, localPosition.z);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get
            {
                return EngineHost.FrameTime;
            }
        }

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// The message is added to EngineHost.Logs with an "Error: " prefix and does not go to
        /// Unity's console, and this stub's Debug offers no Log or LogWarning.
        /// </summary>
        public static void LogError(object message)
        {
            EngineHost.Logs.Add("Error: " + message);
        }
    }
}
