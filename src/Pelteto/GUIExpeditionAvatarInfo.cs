using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIExpeditionAvatarInfo : MonoBehaviour
    {
        public AvatarExpProgressBar avatarExpProgressBar;
        public UILabel              avatarName;
        public Transform            avatarCardTransform;
        public GameObject           levelUpEffect;
    }
}
