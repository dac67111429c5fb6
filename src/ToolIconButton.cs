using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// An icon of a second bar: a tap runs onClick with the icon's own GameObject, or opens the shop
/// while it is locked (as BaseTool).
/// </summary>
public class ToolIconButton : BaseTool
{
    [Serializable]
    public class IconClickEvent : UnityEvent<GameObject>
    {
    }

    public IconClickEvent onClick = new IconClickEvent();

    /// <summary>
    /// With anim the lock shrinks away first.
    /// </summary>
    public void Unlock(bool anim)
    {
        Transform lockMark = transform.Find("Lock");
        if (anim && lockMark)
        {
            lockMark.DOScale(0f, 0.3f).SetEase(Ease.InBack).OnComplete(Unlock);
        }
        else
        {
            Unlock();
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isLocked)
        {
            base.OnPointerClick(eventData);
        }
        else
        {
            onClick.Invoke(gameObject);
        }
    }
}
