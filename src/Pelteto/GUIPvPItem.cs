using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIPvPItem : MonoBehaviour
    {
        /// <summary>The name label; it hides Object.name.</summary>
        public new UILabel name;
        public UISprite   baseBG;
        public UITexture  portrait;
        public UILabel    rank;
        public UISprite   topRanker;
        public UILabel    rankRatio;
        public Vector3    rankNewPos;
        public UILabel    level;
        public UILabel    job;
        public UISprite   spriteGrade;
        public UILabel    labelGrade;
        public UILabel    point;
        public UIButton   infoButton;
        public GameObject infoButtonRoot;
        public UILabel    baseBGNameLabel;
        public int        baseBGNameLabelOriginSize;
        public GameObject baseBGInfoButton;
        public UILabel    scoreLabel;
        public Vector3    scoreLabelOriginPos;
        public int        baseBGNameLabelExtendSize;
    }
}
