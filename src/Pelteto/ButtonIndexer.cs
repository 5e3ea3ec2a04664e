using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The position of a button among its siblings, set in the scene.
    /// </summary>
    public class ButtonIndexer : MonoBehaviour
    {
        public int index;
    }
}
