/*
 * Fills one row of a PvP ranking list from a PvPRank record and raises an event with the ranked
 * player's account id when the row's info button is used. setData stores the record and calls
 * updateContents, which sets the background sprite from rank thresholds, a medal or rank label,
 * percentile, portrait, level, job, grade, name and points. Layout and thresholds differ depending
 * on whether the PvP limited-contents version has reached PropertyTable.limitContentPvPNewVersion.
 * gevInfo needs setData to have stored a record first.
 */
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class DialogPVPItem : MonoBehaviour
    {
        [SerializeField] GUIPvPItem    guiLinker;

        PvPRank _rankData;
        /// <summary>
        /// Rank thresholds used to pick the background sprite: ranks up to up_rank get the "B1"
        /// look, and in the newer layout ranks above left_rank get "B2".
        /// </summary>
        int     up_rank;
        int     left_rank;

        public event System.Action<AccountId> eventRankerInfo = (AccountId id) => { return; };

        /// <summary>
        /// A null record is ignored, so the row keeps whatever it showed before. isHigher true
        /// skips the background sprite choice and leaves it unchanged.
        /// </summary>
        public void setData(PvPRank rankData, bool isHigher)
        {
            if ( null == rankData )
            {
                return;
            }

            _rankData = rankData;
            updateContents(isHigher);
        }

        void updateContents(bool isHigher)
        {
            // A score of 0 is treated as unranked, so rank becomes 0 whatever the server sent.
            int rank = _rankData.score == 0 ? 0 : _rankData.rank;
            var gradeType = (PvPGrades)_rankData.league;
                        
            if (isHigher == false)
            {
                if (PropertyTable.limitContentPvPNewVersion <= MonoSingleton<GameManager>.instance.getLimitedContentsVersion(LimitedContentsType.PvP))
                {
                    // In the newer layout the thresholds follow the viewing player's own league,
                    // not the league of the row's record.
                    gradeType = (PvPGrades)Singleton<Account>.instance.pvpRankInfo.league;
                    if (gradeType == PvPGrades.GrandMaster)
                    {
                        // Only left_rank is set for GrandMaster, so up_rank keeps its value from
                        // an earlier call (0 on first use).
                        left_rank = Mathf.FloorToInt(_rankData.total * 0.5f);
                    }
                    else if (gradeType == PvPGrades.Bronze)
                    {
                        up_rank = Mathf.FloorToInt(_rankData.total * 0.5f);
                        left_rank = _rankData.total;
                    }
                    else
                    {
                        // Example: total 100 gives up_rank 30 and left_rank 70, so rank 25 shows
                        // "B1", rank 80 shows "B2" and rank 50 keeps "B".
                        up_rank = Mathf.FloorToInt(_rankData.total * 0.3f);
                        left_rank = Mathf.FloorToInt(_rankData.total * 0.7f);
                    }

                    string atlasName = "SkillBase_B";
                    if (rank != 0)
                    {
                        if (up_rank >= rank)
                        {
                            atlasName = "SkillBase_B1";
                        }
                        else if (left_rank < rank)
                        {
                            atlasName = "SkillBase_B2";
                        }
                    }
                    else
                    {
                        // An unranked row shows the "B2" background unless the league is Bronze.
                        if (gradeType != PvPGrades.Bronze)
                        { 
                            atlasName = "SkillBase_B2";
                        }
                    }

                    guiLinker.baseBG.spriteName = atlasName;
                }
                else
                {   
                    // Older layout: up_rank is 30 except for GrandMaster, where it keeps its
                    // previous value. left_rank is set but not read in this branch.
                    if (gradeType != PvPGrades.GrandMaster)
                    {
                        up_rank = 30;
                    }
                    left_rank = 270;

                    guiLinker.baseBG.spriteName = (up_rank >= rank && rank != 0) ? "SkillBase_B1" : "SkillBase_B";
                }
            }

            // Rank as a fraction of total, guarded against division by zero. Example: rank 5 of
            // 200 gives 0.025, shown as "(2.50%)" below.
            float ratio = _rankData.total == 0 ? 0.0f : (float)rank / _rankData.total;

            PlayerTemplate playerTemplate = BaseDataTable<PlayerTable, PlayerTemplate, DataCode.Value>.instance.getTemplate((DataCode.Value)_rankData.playerCode);
            if (playerTemplate != null && string.IsNullOrEmpty(playerTemplate.portraitName) == false)
            {
                guiLinker.portrait.mainTexture = MonoSingleton<ResourceManager>.instance.loadCardIconTexture(playerTemplate.portraitName);
            }

            string topRankImage = string.Empty;
            // Ranks 1 to 3 get a medal sprite instead of the numeric label. Unranked rows have
            // rank 0 and always use the label.
            switch (rank) 
            {
            case 1: topRankImage = "Medal_Gold"; break;
            case 2: topRankImage = "Medal_Silver"; break;
            case 3: topRankImage = "Medal_Bronze"; break;
            }

            if (string.IsNullOrEmpty(topRankImage) == true)
            {
                guiLinker.rank.enabled = true;
                guiLinker.topRanker.gameObject.SetActive(false);
                guiLinker.rank.text = string.Format(L10n.getText("txt_ui_pvp_rank_ordinal"), (_rankData.score == 0 ? "-" : rank.ToString()));
                
                if (null != guiLinker.rankRatio)
                {
                    if (PropertyTable.limitContentPvPNewVersion <= MonoSingleton<GameManager>.instance.getLimitedContentsVersion(LimitedContentsType.PvP))
                    {
                        guiLinker.rankRatio.text = _rankData.score == 0 ? "(-%)" : string.Format("({0:F2}%)", (ratio * 100f));
                        guiLinker.rankRatio.enabled = true;

                        // The ratio label only exists in some prefabs, so the rank label is moved
                        // to rankNewPos only when the ratio is shown.
                        guiLinker.rank.transform.localPosition = guiLinker.rankNewPos;
                    }
                    else
                    {
                        guiLinker.rankRatio.enabled = false;
                    }
                }
            }
            else
            {
                guiLinker.rank.enabled = false;
                guiLinker.topRanker.gameObject.SetActive(true);
                guiLinker.topRanker.spriteName = topRankImage;

                if (null != guiLinker.rankRatio)
                {
                    guiLinker.rankRatio.enabled = false;
                }
            }

            guiLinker.level.text = string.Format("Lv{0}", _rankData.level);

            if (playerTemplate != null)
            {
                if (JobType.isValid(playerTemplate.jobType) && JobStepType.isValid(playerTemplate.jobStepType))
                {
                    DataCode.Value dataCode = PlayerCode.make(playerTemplate.jobType, playerTemplate.jobStepType);
                    guiLinker.job.text = L10n.getDataCodeName(dataCode);
                }
            }

            // The grade sprite and name use the record's league, even where the thresholds above
            // used the viewer's league.
            int   gradeValue    = (int)_rankData.league;

            guiLinker.spriteGrade.spriteName = ContentHelper.PvP.getGradeSpriteName(gradeValue);
            guiLinker.labelGrade.text        = ContentHelper.PvP.getGradeName(gradeValue);

            guiLinker.name.text       = _rankData.name;
            guiLinker.point.text      = string.Format(L10n.getText("txt_ui_pvp_point"), L10n.toIntString(_rankData.score));

            if (PropertyTable.limitContentPvPNewVersion > MonoSingleton<GameManager>.instance.getLimitedContentsVersion(LimitedContentsType.PvP))
            {
                // Older layout only: the info button is disabled when the record has no account id
                // (0).
                guiLinker.infoButton.isEnabled = (0ul == _rankData.accountId) ? false : true;
                guiLinker.infoButtonRoot.SetActive(true);

                guiLinker.baseBGNameLabel.width = guiLinker.baseBGNameLabelOriginSize;
                guiLinker.baseBGInfoButton.SetActive(true);

                guiLinker.scoreLabel.transform.localPosition = guiLinker.scoreLabelOriginPos;               
            }
            else
            {
                guiLinker.infoButtonRoot.SetActive(false);
                guiLinker.baseBGInfoButton.SetActive(false);

                guiLinker.baseBGNameLabel.width = guiLinker.baseBGNameLabelExtendSize;                
            }
        }

        /// <summary>
        /// Hides the info button when the given id equals the signed-in account's id. The
        /// comparison runs once per avatar, so with no avatars the button stays shown.
        /// </summary>
        void hideInfoButton(AccountId accountId)
        {
            bool isMyAccount = false;
            Account account = Singleton<Account>.instance;

            for (int i = 0, count = account.avatars.Count; i < count; ++i)
            {
                if (accountId == account.id)
                {
                    isMyAccount = true;
                    break;
                }
            }

            guiLinker.infoButton.gameObject.SetActive(!isMyAccount);
        }

        /// <summary>
        /// Raises eventRankerInfo with the stored record's account id. Does nothing until setData
        /// has stored a record.
        /// </summary>
        public void gevInfo()
        {
            if (null != eventRankerInfo && null != _rankData)
            {
                eventRankerInfo((AccountId)_rankData.accountId);
            }
        }
    }
}
