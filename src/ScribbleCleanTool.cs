using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A tool that wipes dirt: rubbed over a target that holds one of painterCanvas, it draws on that
/// painter at the pointer; after WipeFrames such frames it raises onComplete once.
/// </summary>
public class ScribbleCleanTool : CollisionTriggerTool
{
    [Serializable]
    public class ScribbleEvent : UnityEvent<ScribbleCleanTool>
    {
    }

    private const int WipeFrames = 60;

    public RenderTexturePainter[] painterCanvas;

    public ScribbleEvent onComplete = new ScribbleEvent();

    private int m_WipeCount;

    void Awake()
    {
        // A stroke lasts while the tool is held.
        onDragEnd.AddListener(() =>
        {
            foreach (RenderTexturePainter painter in painterCanvas)
            {
                if (painter)
                {
                    painter.EndDraw();
                }
            }
        });
    }

    protected override void Hover()
    {
        base.Hover();
        RenderTexturePainter painter = currentCollider ? currentCollider.GetComponentInParent<RenderTexturePainter>() : null;
        if (painter == null || Array.IndexOf(painterCanvas, painter) < 0)
        {
            return;
        }
        painter.Drawing(Input.mousePosition);
        m_WipeCount++;
        if (m_WipeCount == WipeFrames)
        {
            onComplete.Invoke(this);
        }
    }
}
