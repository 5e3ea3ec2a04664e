/*
 * Plain holder of the status screen's labels, bars and sprites, with no logic of its own; another
 * script writes job, power, experience, stats, role, element, weapons and grade through these
 * fields.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class CharacterStatusUI : MonoBehaviour
    {
        public UILabel            jobChange1;
        public UILabel            jobChange2;
        public UILabel            battlePower;
        public UILabel            expLabel;
        /// <summary>
        /// Progress bar that shows experience next to expLabel.
        /// </summary>
        public UIProgressBar      expProgressBar;
        public UILabel            hpLabelValue;
        public UILabel            physicalAttackValue;
        public UILabel            magicalAttackValue;
        public UILabel            defenceValue;
        /// <summary>
        /// The three ability arrays hold one label per row, in the order and number set in the
        /// prefab.
        /// </summary>
        public UILabel[]          characterBasicAbility;
        public UILabel[]          characterAttackAbility;
        public UILabel[]          characterDefenceAbility;
        public UILabel            characterEtcAbility;
        public UILabel            playerJobNameLabel;
        public SupporterGradeStar supporterGradeStar;
        public UISprite           roleSprite;
        public UILabel            roleLabel;
        public UISprite           elementSprite;
        public UILabel            elementLabel;
        public UILabel            mainWeapon;
        public UILabel            subWeapon;
        public UILabel            gradeLabel;
        public GameObject         newFlag_JogChange;
    }
}
