using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIFriendItemRecommend : MonoBehaviour
    {
        public GameObject[] buttons;
    }
}
