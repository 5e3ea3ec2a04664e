/*
 * Holds prefab-linked references to the avatar info widgets: level and job, name, combat power,
 * type icon and name, illustration, profile portrait, supporter level, buff and grade, and the
 * avatar and supporter tab roots. It has no behaviour of its own.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUICurrentAvatarInfo : MonoBehaviour
    {
        public UILabel            levelAndJob;
        public UILabel            avatarName;
        public UILabel            combatPower;
        public UISprite           typeIcon;
        public UILabel            typeName;
        public UITexture          avatarIllust;
        public FacebookService.FacebookProfile avatarPortraitFB;
        public UILabel            supporterLevelName;
        public UILabel            representativeBuff;
        public SupporterGradeStar supporterGradeStar;
        public UILabel            supporterGradeLabel;
        public GameObject         avatarTab;
        public GameObject         supporterTab;
    }
}
