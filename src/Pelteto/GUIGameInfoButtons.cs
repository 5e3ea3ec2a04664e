using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIGameInfoButtons : MonoBehaviour
    {
        public GameObject fatigueButton;
        public GameObject goldButton;
        public GameObject cashButton;
        public GameObject subCashButton;
    }
}
