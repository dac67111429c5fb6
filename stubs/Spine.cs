// Stand-in for Spine's Unity runtime (Spine.Unity): a skeleton animation that only keeps its
// animation name and its slots' visibility; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Slot
    {
        public bool Visible = true;
    }

    public class Skeleton
    {
        readonly Dictionary<string, Slot> m_Slots = new Dictionary<string, Slot>();

        public Slot FindSlot(string name)
        {
            Slot slot;
            if (!m_Slots.TryGetValue(name, out slot))
            {
                m_Slots[name] = slot = new Slot();
            }
            return slot;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public string AnimationName;
        public Skeleton skeleton = new Skeleton();
    }
}
