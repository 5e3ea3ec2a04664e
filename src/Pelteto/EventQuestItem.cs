/*
 * Fills one quest entry in two steps. init shows the reward with progress at zero, a disabled
 * button and a hidden cleared mark. It then uses the given banner texture, or downloads it and
 * reports it through callback so the owner can reuse it next time. updateInfo later applies the
 * server's progress and reward state. gevReward only raises rewardCallback with the quest code, so
 * the claim itself is left to the listener.
 */
using System;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// One common event quest: its banner, reward and progress; the reward button claims it once
    /// the target is reached.
    /// </summary>
    public class EventQuestItem : MonoBehaviour
    {
        [SerializeField] private UITexture banner;
        [SerializeField] private UISprite rewardIcon;
        [SerializeField] private UILabel rewardCount;
        [SerializeField] private UILabel progress;
        [SerializeField] private UIButton rewardButton;
        [SerializeField] private GameObject clearedMark;

        /// <summary>Raised with the quest code once its banner is downloaded.</summary>
        public event Action<int, Texture> callback;
        /// <summary>Raised with the quest code when the reward is claimed.</summary>
        public event Action<int> rewardCallback;

        public int eventQuestCode { get; private set; }

        public void init(CommonEventQuestInfo info, Texture texture)
        {
            eventQuestCode = info.quest_code;

            DataCode.Value itemCode = (DataCode.Value)info.itemCode;
            rewardIcon.atlas = ContentHelper.Item.getAtlas(itemCode);
            rewardIcon.spriteName = ContentHelper.Item.getIconName(itemCode);
            rewardCount.text = string.Format("x{0}", L10n.toIntString(info.itemCount));
            // Shows zero progress until updateInfo supplies the real count.
            progress.text = string.Format("{0}/{1}", 0, info.target_value);
            rewardButton.isEnabled = false;
            clearedMark.SetActive(false);

            if (texture != null)
            {
                banner.mainTexture = texture;
                return;
            }

            // Copied into a local so the download reports the quest this call was made for, even
            // if init runs again first.
            int questCode = info.quest_code;
            MonoSingleton<StreamingImageManager>.instance.GetBannerImage(info.url, (Texture2D downloaded) =>
            {
                banner.mainTexture = downloaded;
                if (callback != null)
                {
                    callback(questCode, downloaded);
                }
            });
        }

        public void updateInfo(EventQuestInfo info)
        {
            // Progress is clamped to the target, so 12 done of 10 shows 10/10.
            progress.text = string.Format("{0}/{1}", Mathf.Min(info.currentCount, info.target_value), info.target_value);
            // The button is enabled only while the server reports a reward to claim.
            rewardButton.isEnabled = info.isReward;
            clearedMark.SetActive(info.iscleared);
        }

        public void gevReward()
        {
            // With no listener, a click does nothing.
            if (rewardCallback != null)
            {
                rewardCallback(eventQuestCode);
            }
        }
    }
}
