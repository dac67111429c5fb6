using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A popup opened over the page from a prefab: preloads, OnStart, opens its container (from the
/// tapped button when given), OnShow; Close shrinks it, OnClose, onCloseEvent, then destroys it.
/// </summary>
public class BasePopUp : BaseView
{
    public Transform container;

    public UnityEvent onCloseEvent = new UnityEvent();

    private Transform m_Btn;

    /// <summary>
    /// Opens the prefab under the scene's Canvas, on top, its root named prefabName.
    /// </summary>
    public static T Show<T>(string prefabName, Transform btn = null) where T : BasePopUp
    {
        GameObject go = Instantiate(Resources.Load<GameObject>(prefabName), GameObject.Find("Canvas").transform);
        go.name = prefabName;
        go.transform.SetAsLastSibling();
        T popup = go.GetComponent<T>();
        popup.m_Btn = btn;
        popup.OnPreloaded += popup.Open;
        popup.StartPreLoad();
        return popup;
    }

    private void Open()
    {
        OnStart();
        Vector3 pos = container.position;
        if (m_Btn)
        {
            container.position = m_Btn.position;
        }
        container.localScale = Vector3.zero;
        container.DOMove(pos, 0.3f);
        container.DOScale(1f, 0.3f).SetEase(Ease.OutBack).OnComplete(OnShow);
    }

    public virtual void Close()
    {
        container.DOKill();
        container.DOScale(0f, 0.25f).SetEase(Ease.InBack).OnComplete(() =>
        {
            OnClose();
            onCloseEvent.Invoke();
            Destroy(gameObject);
        });
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnShow()
    {
    }

    protected virtual void OnClose()
    {
    }

    /// <summary>
    /// Run on every open popup when Full_Content is bought (by IapPopUp through SendMessage).
    /// </summary>
    protected virtual void OnUnlockContents()
    {
    }

    protected void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            foreach (ToolIconButton t in icons.GetComponentsInChildren<ToolIconButton>(true))
            {
                t.Unlock(false);
            }
        }
    }
}
