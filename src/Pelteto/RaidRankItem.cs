/*
 * Fills the labels of one ranking row. setItem, setRate and setRank are separate calls, so a
 * caller needs all three for a complete row.
 */
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// One row of the raid ranking: rank, percentile, nickname, score and battle count.
    /// </summary>
    public class RaidRankItem : MonoBehaviour
    {
        [SerializeField] private UILabel rankLabel;
        [SerializeField] private UILabel rateLabel;
        [SerializeField] private UILabel nicknameLabel;
        [SerializeField] private UILabel scoreLabel;
        [SerializeField] private UILabel battleCountLabel;
        [SerializeField] private GameObject myRankMark;

        public void setItem(RaidScoreData rankData)
        {
            nicknameLabel.text = rankData.nickname;
            scoreLabel.text = L10n.toIntString(rankData.score);
            battleCountLabel.text = L10n.toIntString(rankData.battleCount);
            // The row is marked as the player's own when its nickname equals the account's
            // nickname.
            myRankMark.SetActive(rankData.nickname == Account.instance.accountNick);
        }

        public void setRate(float rate)
        {
            // rate is taken as a percentage already, so 12.5f is shown as (12.50%).
            rateLabel.text = string.Format("({0:F2}%)", rate);
        }

        public void setRank(int rank)
        {
            // The localized ordinal text receives the rank as its first format argument.
            rankLabel.text = string.Format(L10n.getText("txt_ui_pvp_rank_ordinal"), rank);
        }
    }
}
