// Stand-in for the in-app-purchase plug-in: unpaid, so every purchase is refused, unless a test
// sets it paid. State lives in memory only.
using System;
using System.Collections.Generic;

public class PluginManager
{
    public static readonly PluginManager Instance = new PluginManager();

    bool m_Paid;
    readonly HashSet<string> m_Bought = new HashSet<string>();

    public bool IsAdRemovedByIAP
    {
        get
        {
            return m_Paid;
        }
    }

    public bool IsPurchased(string productId)
    {
        return m_Bought.Contains(productId);
    }

    public void Purchase(string productId, Action<bool> onResult)
    {
        if (m_Paid)
        {
            m_Bought.Add(productId);
        }
        onResult(m_Paid);
    }

    /// <summary>For tests only (nothing in src/ or play/ calls it): true grants every later
    /// purchase; false refuses them again and forgets what was bought.</summary>
    public void SetPaid(bool paid)
    {
        m_Paid = paid;
        if (!paid)
        {
            m_Bought.Clear();
        }
    }
}
