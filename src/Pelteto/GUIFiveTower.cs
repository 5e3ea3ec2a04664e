/*
 * Only holds public fields, set in the Unity inspector and with no logic; renaming a field drops
 * the prefab's saved link to it.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIFiveTower : MonoBehaviour
    {
        public UILabel      towerTitle;
        public GameObject   objectDesc;
        public UIButton     buttonEnter;
        public GameObject   buttonDesc;
        public GameObject   lockRoot;
        public UILabel      progressingFloor;
        public UILabel      towerDesc;
        public UITexture    towerTexture;
        public UILabel      lockLevel;
        public GameObject   rewardRoot;
        public UISprite     rewardIcon;
        public UILabel      rewardTitle;
        public UILabel      rewardDesc;
        /// <summary>
        /// Its length is set in the prefab, not in code.
        /// </summary>
        public GameObject[] resetButton;
    }
}
