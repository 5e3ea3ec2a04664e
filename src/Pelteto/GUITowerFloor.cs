using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUITowerFloor : MonoBehaviour
    {
        public UILabel    floorLabel;
        public UISprite   rewardSprite;
        public UISprite   rewardGrade;
        public UITexture  baseTexture;
        public UILabel    rewardAmount;
        public GameObject lockObject;
        public GameObject clearObject;
        public GameObject lastFloorFx;
    }
}
