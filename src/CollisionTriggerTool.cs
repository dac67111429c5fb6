using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A drag tool that acts on targets: while its drager is dragged, every frame its trigger point is
/// over one of its targets, onHover is raised with currentCollider set to that target.
/// </summary>
public class CollisionTriggerTool : MonoBehaviour
{
    [Serializable]
    public class ToolEvent : UnityEvent<CollisionTriggerTool>
    {
    }

    public UGUIDrag drager;
    public Collider2D currentCollider;

    /// <summary>Shown while dragging; holds a hint per target, named like it.</summary>
    public GameObject draggingTip;

    /// <summary>Played when a drag begins; null plays nothing.</summary>
    public string startDragVoicePath;

    public Collider2D[] targets;

    public ToolEvent onHover = new ToolEvent();
    public UnityEvent onDragBegin = new UnityEvent();
    public UnityEvent onDragEnd = new UnityEvent();

    private bool m_Dragging;

    public void SetDragEnable(bool enable)
    {
        drager.enabled = enable;
    }

    public void HideDraggingTip()
    {
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
    }

    void Update()
    {
        bool dragging = drager && drager.isDragging;
        if (dragging != m_Dragging)
        {
            m_Dragging = dragging;
            if (dragging)
            {
                if (draggingTip)
                {
                    draggingTip.SetActive(true);
                }
                if (startDragVoicePath != null)
                {
                    AudioManager.Instance.PlaySoundEffect(startDragVoicePath);
                }
                onDragBegin.Invoke();
            }
            else
            {
                HideDraggingTip();
                onDragEnd.Invoke();
            }
        }
        // A drager switched off by a hover handler keeps its drag but touches nothing more.
        if (!dragging || !drager.enabled)
        {
            return;
        }
        Vector3 point = drager.trigger.position;
        foreach (Collider2D target in targets)
        {
            if (target && target.enabled && target.gameObject.activeInHierarchy)
            {
                Bounds bounds = target.bounds;
                point.z = bounds.center.z;
                if (bounds.Contains(point))
                {
                    currentCollider = target;
                    Hover();
                    return;
                }
            }
        }
    }

    protected virtual void Hover()
    {
        onHover.Invoke(this);
    }
}
