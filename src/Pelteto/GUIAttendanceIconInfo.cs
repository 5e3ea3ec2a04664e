using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIAttendanceIconInfo : MonoBehaviour
    {
        public GameObject checkedIcon;
        public UILabel    dateLabel;
        public UILabel    rewardName;
        public UISprite   iconSprite;
    }
}
