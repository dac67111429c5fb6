using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A first-bar tool. While isLocked and its product is not bought it shows its "Lock" child, its
/// UGUIDrag is off, and a tap opens the shop instead.
/// </summary>
public class BaseTool : MonoBehaviour, IPointerClickHandler
{
    public IapPopUp.IapShopType iapShopType;

    public bool isLocked;

    private void Start()
    {
        if (isLocked)
        {
            SetLocked(!PluginManager.Instance.IsPurchased(iapShopType.ToString()));
        }
    }

    public void Unlock()
    {
        if (isLocked)
        {
            SetLocked(false);
        }
    }

    protected void SetLocked(bool locked)
    {
        isLocked = locked;
        Transform lockMark = transform.Find("Lock");
        if (lockMark)
        {
            lockMark.gameObject.SetActive(locked);
        }
        UGUIDrag drag = GetComponent<UGUIDrag>();
        if (drag)
        {
            drag.enabled = !locked;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (isLocked)
        {
            IapPopUp.Show(iapShopType);
        }
    }
}
