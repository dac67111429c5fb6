using UnityEngine;

/// <summary>
/// The shop for a locked tool or icon: its buy asks PluginManager; a granted purchase runs the
/// unlock hook on the page (and OnUnlockContents on the open popups), then closes.
/// </summary>
public class IapPopUp : BasePopUp
{
    /// <summary>
    /// The products; each name is the product id.
    /// </summary>
    public enum IapShopType
    {
        Full_Level,
        Full_Content,
    }

    /// <summary>
    /// Not null while the shop is open.
    /// </summary>
    public static IapPopUp Instance;

    public IapShopType shopType;

    public static IapPopUp Show(IapShopType type)
    {
        Instance = Show<IapPopUp>("IapPopUp");
        Instance.shopType = type;
        return Instance;
    }

    /// <summary>
    /// Wired to btnBuy; a refused purchase leaves everything locked and the shop open.
    /// </summary>
    public void Buy()
    {
        PluginManager.Instance.Purchase(shopType.ToString(), OnPurchased);
    }

    private void OnPurchased(bool granted)
    {
        if (!granted)
        {
            return;
        }
        // The hooks are protected, so they are reached by message as the engine reaches them.
        if (shopType == IapShopType.Full_Level)
        {
            GamePageManager.gamePageInstance.gameObject.SendMessage("OnUnlockLevels");
        }
        else
        {
            GamePageManager.gamePageInstance.gameObject.SendMessage("OnUnlockContents");
            foreach (BasePopUp popup in FindObjectsOfType<BasePopUp>())
            {
                popup.gameObject.SendMessage("OnUnlockContents");
            }
        }
        Close();
    }
}
