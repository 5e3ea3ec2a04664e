/*
 * Fills the guild total-war result screen with total damage, clear time and reward icons. It also
 * hooks its GuiAnimationEventHandler to a skippable result clip. Reward icons show only when there
 * are rewards and the account's guild exists with a nonzero id; otherwise every slot is hidden.
 */
namespace Pelteto {
    using System.Collections.Generic;
    using UnityEngine;

    public class ClearResultGuildTotalWar : MonoBehaviour {
        [SerializeField]
        private UILabel _totalDamage = null;
        [SerializeField]
        private UILabel _clearTime = null;
        [SerializeField]
        private GuildTotalWarClearRewardInfo[] _rewardIcons = null;

        private GuiAnimationEventHandler _animationEventHandler = null;

        public void setClearResult(long totalDamage, int clearTime, List<Pelteto.Protocol.ItemInfo> rewards) {
            _totalDamage.text = L10n.toIntString(totalDamage);
            _clearTime.text = GUITime.elapsedTimeToString(clearTime);

            if (null == rewards || 0 >= rewards.Count) {
                for (int i = 0, count = _rewardIcons.Length; i < count; ++i) {
                    _rewardIcons[i].baseObject.SetActive(false);
                }
            }
            else {
                Account account = Account.instance;
                // A missing guild or a guild id of 0 counts as no guild, so no rewards are
                // displayed even if the list has entries.
                if (null == account.guild || 0 == account.guild.guildId) {
                    for (int i = 0, count = _rewardIcons.Length; i < count; ++i) {
                        _rewardIcons[i].baseObject.SetActive(false);
                    }
                }
                else {
                    // Fills slots in order up to the smaller of rewards.Count and the slot count.
                    // For example, 5 rewards with 3 slots shows the first 3 and drops the other
                    // two.
                    for (int i = 0, count = rewards.Count; i < count; ++i) {
                        if (i >= _rewardIcons.Length ) {
                            break;
                        }
                        // Slots past rewards.Count are hidden after this loop.
                        _rewardIcons[i].baseObject.SetActive(true);
                        _rewardIcons[i].rewardSprite.spriteName = ContentHelper.Item.getIconName(rewards[i].itemDataCode);
                        _rewardIcons[i].rewardAmount.text = L10n.toIntString(rewards[i].itemCount);
                    }
                    // Starts at rewards.Count, so 2 rewards with 4 slots hides slots 2 and 3. If
                    // rewards outnumber slots, this loop does not run.
                    for (int i = rewards.Count, count = _rewardIcons.Length; i < count; ++i) {
                        _rewardIcons[i].baseObject.SetActive(false);
                    }
                }
            }
        }

        public void setAnimationEvent(GuiAnimationEventHandler.dAnimationFunc animationEvent) {
            _animationEventHandler = GetComponent<GuiAnimationEventHandler>();
            _animationEventHandler.setSkippableClipName("GuildTotalwar_Result");
            _animationEventHandler.animationEvent = animationEvent;
        }
    }
}
