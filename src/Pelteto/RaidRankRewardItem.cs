using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One raid rank reward row: the rank range and the raid coins it pays.
    /// </summary>
    public class RaidRankRewardItem : MonoBehaviour
    {
        // A rank type of 1 reads the bound as a percentile, any other as a plain rank.
        const uint rankTypePercent = 1;

        [SerializeField] private UILabel rankRange;
        [SerializeField] private UILabel coinCount;

        public void setItem(RaidRankRewardTemplate template)
        {
            string start = rankText(template.entry.start_rank, template.entry.start_rank_type);
            string end = rankText(template.entry.end_rank, template.entry.end_rank_type);
            rankRange.text = start == end ? start : string.Format("{0} ~ {1}", start, end);
            coinCount.text = string.Format("x{0}", L10n.toIntString(template.entry.coin_count));
        }

        static string rankText(uint rank, uint rankType)
        {
            if (rankType == rankTypePercent)
            {
                return string.Format("{0}%", rank);
            }
            return string.Format(L10n.getText("txt_ui_pvp_rank_ordinal"), rank);
        }
    }
}
