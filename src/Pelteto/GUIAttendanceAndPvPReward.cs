using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIAttendanceAndPvPReward : MonoBehaviour
    {
        public TweenScale     scaleFX;
        public TweenAlpha     brightFX;
        public UILabel        rewardSend;
        public UILabel        mainTitle;
        public UILabel        rewardDesc;
        public GridController girdCtrl;
    }
}
