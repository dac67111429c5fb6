// Stand-in for Unity's UI (UnityEngine.UI), event system (UnityEngine.EventSystems) and events
// (UnityEngine.Events): graphics as plain state, a raycast over them in drawing order, pointer and
// drag events passed up to the nearest handler.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void Invoke()
        {
            foreach (var c in m_Calls.ToList())
            {
                c();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var c in m_Calls.ToList())
            {
                c(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform
        {
            get
            {
                return (RectTransform)transform;
            }
        }

        /// <summary>
        /// The rectangle is centred on the transform position here, ignoring pivot and rotation;
        /// Unity tests against the RectTransform's rect. A zero width or height never contains a
        /// point.
        /// </summary>
        internal bool Contains(Vector3 world)
        {
            var s = transform.lossyScale;
            var size = rectTransform.sizeDelta;
            var p = transform.position;
            return Math.Abs(world.x - p.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(world.y - p.y) <= Math.Abs(size.y * s.y) / 2
                && size.x * s.x != 0 && size.y * s.y != 0;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture;

        public void SetNativeSize()
        {
            if (texture)
            {
                rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
            }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour, EventSystems.IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// This stub's Button has no interactable flag, so a click always invokes onClick.
        /// </summary>
        public void OnPointerClick(EventSystems.PointerEventData eventData)
        {
            onClick.Invoke();
        }
    }

    public class Toggle : Behaviour, EventSystems.IPointerClickHandler
    {
        public class ToggleEvent : Events.UnityEvent<bool>
        {
        }

        bool m_IsOn;
        public Graphic graphic;
        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get
            {
                return m_IsOn;
            }
            set
            {
                // In a group one toggle at most is on, and without allowSwitchOff the one on stays on.
                if (value == m_IsOn || (!value && group && !group.allowSwitchOff))
                {
                    return;
                }
                m_IsOn = value;
                if (value && group)
                {
                    foreach (var other in Object.FindObjectsOfType<Toggle>().Where(t => t.group == group && t.m_IsOn && t != this))
                    {
                        other.m_IsOn = false;
                        other.onValueChanged.Invoke(false);
                    }
                }
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(EventSystems.PointerEventData eventData)
        {
            isOn = !isOn;
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>The one pointer's UI input: raycast, press, click and drag.</summary>
    public class EventSystem
    {
        public static EventSystem current { get; internal set; }

        PointerEventData m_Data;
        GameObject m_Click, m_Drag;
        bool m_Dragging;

        public bool IsPointerOverGameObject()
        {
            return Raycast(Input.mousePosition) != null;
        }

        /// <summary>The topmost raycast-target graphic under the screen point.</summary>
        public static GameObject Raycast(Vector2 screen)
        {
            var cam = Camera.main;
            if (cam == null)
            {
                return null;
            }
            var world = cam.ScreenToWorldPoint(screen);
            var order = EngineHost.DrawOrder();
            var hit = Object.FindObjectsOfType<Graphic>()
                .Where(g => g.enabled && g.raycastTarget && g.Contains(world))
                .OrderBy(g => { var c = g.GetComponentInParent<Canvas>(); return c == null ? 0 : c.sortingOrder; })
                .ThenBy(g => order[g.transform])
                .LastOrDefault();
            return hit == null ? null : hit.gameObject;
        }

        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.m_Components.OfType<T>().Any(c => Live(c)))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        static bool Live(object c)
        {
            return !(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled;
        }

        static void Execute<T>(GameObject go, Action<T> call)
        {
            if (!go)
            {
                return;
            }
            foreach (var c in go.m_Components.OfType<T>().Where(c => Live(c)).ToList())
            {
                call(c);
            }
        }

        /// <summary>
        /// Only press, drag and click are sent here, with no pointer down, up, enter or exit
        /// events. A drag starts after the pointer moves more than 5 pixels, while Unity's
        /// EventSystem uses a default drag threshold of 10.
        /// </summary>
        internal void Process()
        {
            var pos = (Vector2)Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                m_Data = new PointerEventData { position = pos, pressPosition = pos };
                var hit = Raycast(pos);
                m_Click = Handler<IPointerClickHandler>(hit);
                m_Drag = Handler<IDragHandler>(hit);
                m_Dragging = false;
            }
            if (m_Data == null)
            {
                return;
            }
            m_Data.position = pos;
            if (Input.GetMouseButton(0) && m_Drag != null)
            {
                if (!m_Dragging && (pos - m_Data.pressPosition).magnitude > 5)
                {
                    m_Dragging = true;
                    Execute<IBeginDragHandler>(m_Drag, h => h.OnBeginDrag(m_Data));
                }
                if (m_Dragging)
                {
                    Execute<IDragHandler>(m_Drag, h => h.OnDrag(m_Data));
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                var data = m_Data;
                m_Data = null;
                if (m_Dragging)
                {
                    Execute<IEndDragHandler>(m_Drag, h => h.OnEndDrag(data));
                }
                else if (m_Click != null && Handler<IPointerClickHandler>(Raycast(pos)) == m_Click)
                {
                    Execute<IPointerClickHandler>(m_Click, h => h.OnPointerClick(data));
                }
            }
        }
    }
}
