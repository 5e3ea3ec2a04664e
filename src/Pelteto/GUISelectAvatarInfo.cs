using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUISelectAvatarInfo : MonoBehaviour
    {
        public UILabel              characterLevel;
        public UILabel              characterName;
        public AvatarCard           characterCard;
        public AvatarExpProgressBar expBar;
        public UILabel              regionName;
        public UILabel              characterBonusInfo;
    }
}
