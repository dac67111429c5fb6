using UnityEngine;

/// <summary>
/// A full-screen invisible layer on top of the page that swallows taps and drags. Shows and
/// Removes pair up: it goes when every Show has been removed, or with its scene.
/// </summary>
public class BlockLayer : MonoBehaviour
{
    private static BlockLayer m_Layer;

    private static int m_Count;

    public static void Show(string prefab = "BlockLayer")
    {
        if (m_Layer == null)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>(prefab), GameObject.Find("Canvas").transform);
            go.name = prefab;
            m_Layer = go.GetComponent<BlockLayer>();
            m_Count = 0;
        }
        m_Layer.transform.SetAsLastSibling();
        m_Count++;
    }

    public static void Remove(float delay = 0f)
    {
        if (m_Layer)
        {
            m_Layer.Invoke("Release", delay);
        }
    }

    private void Release()
    {
        m_Count--;
        if (m_Count <= 0)
        {
            m_Layer = null;
            Destroy(gameObject);
        }
    }
}
