using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIFriendItemGame : MonoBehaviour
    {
        public GameObject[] buttons;
        public UIButton     sendFatigueButton;
        public UILabel      timeLabel;
    }
}
