using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Makes a GUI object from its prefab the first time and keeps it in the caller's field;
    /// later calls only show the kept object again.
    /// </summary>
    public static class GUIObject
    {
        static public T activate<T>(ref GameObject obj, string prefabName, Transform parent = null) where T : Component
        {
            if (obj == null)
            {
                obj = create(MonoSingleton<ResourceManager>.instance.loadGuiPrefab(prefabName), parent);
            }
            return show<T>(obj);
        }

        static public T activate<T>(ref GameObject obj, GameObject prefab, Transform parent = null) where T : Component
        {
            if (obj == null)
            {
                obj = create(prefab, parent);
            }
            return show<T>(obj);
        }

        static GameObject create(GameObject prefab, Transform parent)
        {
            if (parent == null)
            {
                return Object.Instantiate(prefab);
            }
            return NGUITools.AddChild(parent.gameObject, prefab);
        }

        static T show<T>(GameObject obj) where T : Component
        {
            obj.SetActive(true);
            return obj.GetComponent<T>();
        }
    }
}
