/*
 * Fills the PvP summary panel from the account's pvpRankInfo and does nothing when that info is
 * absent.
 */
using UnityEngine;
using System;
using Pelteto.Protocol;	

namespace Pelteto
{
	[Serializable]
	public struct GUIPvPMyInfo
	{
		public UILabel joinCount;
		public UISprite sprGrade;
		public UILabel lblGrade;
		public UILabel battlePoint;
		public UILabel winCount;
		public UILabel loseCount;
		public UILabel winPrecent;
		public UILabel lblRank;
		public UIButton rewardButton;
		public GameObject rewardNewFlag;

		public void updateContents()
		{
			PvPMyInfo myInfo = Singleton<Account>.instance.pvpRankInfo;
			if (myInfo == null)
				return;

			int gradeType = (int)myInfo.league;
			sprGrade.spriteName = ContentHelper.PvP.getGradeSpriteName(gradeType);
			lblGrade.text = ContentHelper.PvP.getGradeName(gradeType);

			battlePoint.text = L10n.toIntString(myInfo.score);
			winCount.text = L10n.toIntString(myInfo.win);
			loseCount.text = L10n.toIntString(myInfo.lose);
			
			// The win rate is a fraction from 0 to 1, formatted with P. For example, 3 wins and 1
			// loss give 0.75, shown as a percentage. With no games played it shows 0 instead of
			// dividing by zero.
			winPrecent.text = string.Format("{0:P}", myInfo.win + myInfo.lose == 0 ? 0 : (float)myInfo.win / (float)(myInfo.win + myInfo.lose));

            // When the PvP limited-contents version reaches the threshold, the rank is shown with
            // a percentile: rank 5 of 200 shows 2.50%. A total or score of 0 shows "-". The older
            // path shows the rank alone, or "-" when the score is 0.
            if (PropertyTable.limitContentPvPNewVersion <= MonoSingleton<GameManager>.instance.getLimitedContentsVersion(LimitedContentsType.PvP))
            {
				if(myInfo.total == 0 || myInfo.score == 0)
				{
					lblRank.text = string.Format(L10n.getText("txt_ui_pvp_rank_ordinal"), "-");
				}
				else
				{
					lblRank.text = string.Format("{0}({1:F2}%)",
					string.Format(L10n.getText("txt_ui_pvp_rank_ordinal"), myInfo.rank)
					, (float)myInfo.rank / (float)myInfo.total * 100f);
				}
            }
            else
            {
				lblRank.text = string.Format(L10n.getText("txt_ui_pvp_rank_ordinal"), myInfo.score == 0 ? "-" : myInfo.rank.ToString());
            }
			// The reward button and its new flag both follow isRewarded.
			bool isRewardAble = myInfo.isRewarded;
			rewardButton.isEnabled = isRewardAble;
			rewardNewFlag.SetActive(isRewardAble);
		}
	}
}
