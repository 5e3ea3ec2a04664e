using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Small helpers over the engine's object hierarchy.
    /// </summary>
    public static class Unity
    {
        /// <summary>
        /// A copy of the prefab under parent, keeping the prefab's local position, rotation and
        /// scale.
        /// </summary>
        static public GameObject instantiate(GameObject prefab, Transform parent)
        {
            return Object.Instantiate(prefab, parent, false);
        }

        static public void setHierarchyCapacity(Transform transform, int capacity)
        {
            transform.hierarchyCapacity = capacity;
        }

        static public void sortChildrenByName(Transform parent, bool isAscending)
        {
            List<Transform> children = new List<Transform>();
            for (int i = 0, count = parent.childCount; i < count; ++i)
            {
                children.Add(parent.GetChild(i));
            }
            children.Sort((a, b) => isAscending ? string.CompareOrdinal(a.name, b.name) : string.CompareOrdinal(b.name, a.name));
            for (int i = 0; i < children.Count; ++i)
            {
                children[i].SetSiblingIndex(i);
            }
        }
    }
}
