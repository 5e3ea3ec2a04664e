using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIHelpPage : MonoBehaviour
    {
        public string     prefabName;
        public GameObject addRoot;
    }
}
