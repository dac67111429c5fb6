using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drag of a UI tool: while dragged, dragTarget sits on top of its Canvas and follows the pointer;
/// released, it tweens back to where the drag began, under prevParent, then raises
/// OnTweenOverAction. Disabled, it gets no drag events, so it stops following.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>The moved object; defaults to this transform.</summary>
    public Transform dragTarget;

    /// <summary>The point that touches targets; defaults to dragTarget.</summary>
    public Transform trigger;

    public Transform prevParent;

    public event Action<UGUIDrag> OnTweenOverAction;

    /// <summary>True from the drag's begin until its end or BackPosition.</summary>
    public bool isDragging { get; private set; }

    private Vector3 m_StartLocalPos;
    private int m_SiblingIndex;
    private Vector3 m_GrabOffset;
    private bool m_Backing;

    /// <summary>dragTarget.position minus the trigger point's position.</summary>
    public Vector3 orginToTriggerOffset
    {
        get { return dragTarget.position - trigger.position; }
    }

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        if (trigger == null)
        {
            trigger = dragTarget;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A tool still flying back is not caught again.
        if (m_Backing)
        {
            return;
        }
        isDragging = true;
        prevParent = dragTarget.parent;
        m_StartLocalPos = dragTarget.localPosition;
        m_SiblingIndex = dragTarget.GetSiblingIndex();
        m_GrabOffset = dragTarget.position - WorldPoint(eventData.pressPosition);
        dragTarget.SetParent(dragTarget.GetComponentInParent<Canvas>().transform);
        dragTarget.SetAsLastSibling();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDragging)
        {
            dragTarget.position = WorldPoint(eventData.position) + m_GrabOffset;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isDragging)
        {
            BackPosition();
        }
    }

    public void BackPosition()
    {
        isDragging = false;
        m_Backing = true;
        dragTarget.DOKill();
        dragTarget.DOMove(prevParent.TransformPoint(m_StartLocalPos), 0.3f).OnComplete(() =>
        {
            m_Backing = false;
            dragTarget.SetParent(prevParent);
            dragTarget.SetSiblingIndex(m_SiblingIndex);
            dragTarget.localPosition = m_StartLocalPos;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        });
    }

    private Vector3 WorldPoint(Vector2 screen)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
    }
}
