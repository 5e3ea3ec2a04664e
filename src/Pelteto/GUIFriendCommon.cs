using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIFriendCommon : MonoBehaviour
    {
        public UITexture portrait;
        public UILabel   levelAndName;
        public UILabel   lastLoginTime;
        public UILabel   jobName;
    }
}
