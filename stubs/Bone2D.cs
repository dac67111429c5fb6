// Stand-in for the Bone2D animation plug-in: a slot that shows one of its children.
using UnityEngine;

namespace Bone2D
{
    public class Slot : MonoBehaviour
    {
        int m_DisplayIndex;

        // Shows the child of that index and hides the others.
        public int displayIndex
        {
            get
            {
                return m_DisplayIndex;
            }
            set
            {
                m_DisplayIndex = value;
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(i == value);
                }
            }
        }
    }
}
