/*
 * Fills the stage party panel. setInfo writes the avatar's label and keeps its base battle power
 * in _avatarPower, then calls setSupportersOnly. setSupportersOnly adds each supporter's power and
 * colours the total red when it is below the recommended value. It can be called alone to swap
 * supporters, but it relies on _avatarPower from an earlier setInfo.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Party panel of the stage info: the avatar and its two supporters with the party's battle
    /// power, shown in red while below the stage's recommended power.
    /// </summary>
    public class StagePartyInfo : MonoBehaviour
    {
        [SerializeField] private UILabel avatarName;
        [SerializeField] private UILabel mainSupporterName;
        [SerializeField] private UILabel subSupporterName;
        [SerializeField] private UILabel combatPower;

        private int _avatarPower;

        public void setInfo(Avatar avatar, Supporter mainSupporter, Supporter subSupporter, int recommendCombatPower)
        {
            avatarName.text = string.Format("Lv{0} {1}", avatar.currentLevel, avatar.name);
            _avatarPower = MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(avatar);
            setSupportersOnly(mainSupporter, subSupporter, recommendCombatPower);
        }

        public void setSupportersOnly(Supporter mainSupporter, Supporter subSupporter, int recommendCombatPower)
        {
            // Example: avatar 1200, main supporter 800 and no sub supporter give 2000. With a
            // recommendation of 2500 the total shows red; with 2000 or less it shows white.
            int power = _avatarPower + setSupporter(mainSupporterName, mainSupporter) + setSupporter(subSupporterName, subSupporter);
            combatPower.text = Colors.makeColorNGUIText(L10n.toIntString(power), power < recommendCombatPower ? Color.red : Color.white);
        }

        static int setSupporter(UILabel label, Supporter supporter)
        {
            // A missing supporter empties its label and adds nothing to the total.
            if (supporter == null)
            {
                label.text = string.Empty;
                return 0;
            }
            label.text = string.Format("Lv{0} {1}", supporter.currentLevel, supporter.name);
            return MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(supporter);
        }
    }
}
