using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUISupporterStatus : MonoBehaviour
    {
        public GameObject baseObject;
        public AvatarCard avatarCard;
        public UISprite   typeIcon;
        public UILabel    typeLabel;
        public UISprite   attributeIcon;
        public UILabel    attributeLabel;
        public UILabel    weaponLabel;
        public UILabel    subWeaponLabel;
    }
}
