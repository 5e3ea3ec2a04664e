using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIExpeditionRegion : MonoBehaviour
    {
        public UILabel    regionName;
        public UISprite   block;
        public UISprite   button;
        public GameObject newRegion;
    }
}
