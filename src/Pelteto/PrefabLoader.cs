/*
 * On Awake, instantiates each prefab in the serialized array, in order, as a child of this object
 * through NGUITools.AddChild.
 */
namespace Pelteto
{
    using UnityEngine;
    public class PrefabLoader : MonoBehaviour
    {

        public GameObject[] prefabs;

        void Awake()
        {
            loadPrefabs();
        }

        void loadPrefabs()
        {
            for (int i = 0; i < prefabs.Length; ++i)
            {
                GameObject prefab = prefabs[i];
                NGUITools.AddChild(gameObject, prefab);
            }
        }
    }
}
