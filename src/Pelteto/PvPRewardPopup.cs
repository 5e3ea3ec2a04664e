using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// Shows a PvP reward: the league it was earned in and what was paid, either the currencies of
    /// a league reward or the rank of a ranking reward.
    /// </summary>
    public class PvPRewardPopup : MonoBehaviour
    {
        [SerializeField] private UISprite gradeSprite;
        [SerializeField] private UILabel gradeLabel;
        [SerializeField] private UILabel rankLabel;
        [SerializeField] private UILabel goldLabel;
        [SerializeField] private UILabel cashLabel;
        [SerializeField] private UILabel subCashLabel;

        public void setData(PvPReward result)
        {
            setLeague(result.league);
            rankLabel.text = string.Empty;
            goldLabel.text = L10n.toIntString(result.gold);
            cashLabel.text = L10n.toIntString(result.cash);
            subCashLabel.text = L10n.toIntString(result.subCash);
        }

        public void setData(PvPRankReward result)
        {
            setLeague(result.league);
            rankLabel.text = string.Format(L10n.getText("txt_ui_pvp_rank_ordinal"), result.leagueRank);
            goldLabel.text = string.Empty;
            cashLabel.text = string.Empty;
            subCashLabel.text = string.Empty;
        }

        void setLeague(uint league)
        {
            gradeSprite.spriteName = ContentHelper.PvP.getGradeSpriteName((int)league);
            gradeLabel.text = ContentHelper.PvP.getGradeName((int)league);
        }

        public void gevClose()
        {
            Destroy(gameObject);
        }
    }
}
