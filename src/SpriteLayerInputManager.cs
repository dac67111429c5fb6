using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Taps on sprites: the collider under the pointer gets "OnDown" on press, "OnUp" on release and
/// "OnClick" when released over it, sent upwards through its parents. A press over UI is ignored.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pressObject;
        public GameObject pointerOnObject;
    }

    private GameObject m_PressObject;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_PressObject = EventSystem.current.IsPointerOverGameObject() ? null : ObjectUnderPointer();
            if (m_PressObject)
            {
                m_PressObject.SendMessageUpwards("OnDown", new TouchEvent { pressObject = m_PressObject, pointerOnObject = m_PressObject });
            }
        }
        else if (Input.GetMouseButtonUp(0) && m_PressObject)
        {
            var evt = new TouchEvent { pressObject = m_PressObject, pointerOnObject = ObjectUnderPointer() };
            m_PressObject = null;
            evt.pressObject.SendMessageUpwards("OnUp", evt);
            if (evt.pointerOnObject == evt.pressObject)
            {
                evt.pressObject.SendMessageUpwards("OnClick", evt);
            }
        }
    }

    private GameObject ObjectUnderPointer()
    {
        Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        return hit ? hit.gameObject : null;
    }
}
