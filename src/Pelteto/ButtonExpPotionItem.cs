using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class ButtonExpPotionItem : MonoBehaviour
    {
        public GameObject maximumButton;
        public GameObject cancelButton;
        public GameObject plusButton;
        public GameObject minusButton;
    }
}
