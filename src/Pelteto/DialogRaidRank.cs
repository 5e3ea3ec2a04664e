/*
 * Shows the raid leaderboard one page at a time, the player's own rank, and a popup listing rank
 * rewards from RaidRankRewardTable. The page number and total come from _curRankPage and the
 * account's raid rank info; each page change sends a server request whose success callback stores
 * the page in _curPageRankList and rebuilds the grid. Ranks are recomputed on the client so
 * entries tied on score, battle count and update time share a rank. The "around me" request jumps
 * to the page that holds the player and scrolls to their row.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelteto;
using UnityEngine;

namespace Pelteto
{
    [System.Serializable]
    public class GUIRaidRank
    {
        public UILabel title;
        public UILabel page;
        public GUIRaidRankInfo myInfo;
    }

    [System.Serializable]
    public class GUIRaidRankInfo
    {
        public UISprite rankSprite;
        public UILabel rankLabel;
        public UILabel rate;
        public UILabel name;
        public UILabel score;
    }

    public class DialogRaidRank : MonoBehaviour
    {
        [SerializeField]
        UIScrollView scrollview;

        [SerializeField]
        GridController gridController;

        [SerializeField]
        UIScrollView rewardScrollview;
        
        [SerializeField]
        GridController rewardGridController;

        [SerializeField]
        GUIRaidRank guiLinker;
        
        public GameObject _rewardPopup;
        
        /// <summary>
        /// Current page, counted from 1; 0 means the dialog has not been opened yet, and open turns
        /// it into page 1.
        /// </summary>
        int _curRankPage = 0;

        /// <summary>
        /// Last page received from the server; updateRank does nothing until the first response
        /// arrives.
        /// </summary>
        Protocol.RaidRankerList _curPageRankList;

        long _totalPage { get { return Account.instance.raidRankInfo.totalPage; } }
        long _totalRankIndex { get { return Account.instance.raidRankInfo.total; } }

        public void open()
        {
            if (_curRankPage == 0)
            {
                _curRankPage = 1;
            }
            showRankPage(_curRankPage);

            setMyRankInfo();
            
            gevRewardListClose();
        }

        /// <summary>
        /// Rebuilds the grid from _curPageRankList; with myRankPostion true it also scrolls to the
        /// row whose nickname equals the account nickname.
        /// </summary>
        private void updateRank(bool myRankPostion = false)
        {
            if (_curPageRankList == null)
                return;
            gridController.removeAllItem();

            float myRankPositionLocalY = 0f;

            // Tie tracking: an entry equal to the previous one in score, battle count and update
            // time keeps that rank, otherwise its rank moves past all earlier ties. With
            // start_rank 1 and scores 500, 500, 400 the ranks come out 1, 1, 3.
            int _preRankScore = 0;
            int _preRankBattleCount = 0;
            System.DateTime _preRankDate = System.DateTime.MinValue;
            int _equalRankCount = 0;
            int _equalStartRank = _curPageRankList.start_rank;

            for (int i = 0; i < _curPageRankList.list.Count; i++)
            {
                Protocol.RaidScoreData rankData = _curPageRankList.list[i];

                if (_preRankScore != rankData.score ||
                    _preRankBattleCount != rankData.battleCount ||
                    _preRankDate != rankData.updateTime)
                {
                    _preRankScore = rankData.score;
                    _preRankBattleCount = rankData.battleCount;
                    _preRankDate = rankData.updateTime;
                    _equalStartRank += _equalRankCount;
                    _equalRankCount = 1;
                }
                else
                {
                    _equalRankCount += 1;
                }

                    addRankItem(rankData, _equalStartRank);

                if (myRankPostion && rankData.nickname == Account.instance.accountNick)
                {
                    // Offset of the player's row, for example index 4 with a cell height of 100
                    // gives 400.
                    myRankPositionLocalY = i * gridController.grid.cellHeight;
                }
            }

            var savedScrollView = scrollview.GetComponent<SaveScrollAmount>();
            gridController.reposition();
            // For the player's own row the position is forced and the saved scroll amount reset;
            // otherwise the view is reset and a previously saved amount applied again.
            if(myRankPostion)
            {
                savedScrollView.forceScrollPostion(new Vector2(0, myRankPositionLocalY));
            }
            else
            {
                scrollview.ResetPosition();
            }

            if( savedScrollView )
            {
                if(myRankPostion)
                {
                    savedScrollView.initSavedScrollAmount();
                }
                else
                {
                    savedScrollView.applySavedScrollAmount();
                }
            }
        }

        void addRankItem(Protocol.RaidScoreData rankData, int rank)
        {
            GameObject itemObj = gridController.addItem();

            RaidRankItem rri = itemObj.GetComponent<RaidRankItem>();

            rri.setItem(rankData);

            // Rate is the rank as a percentage of all ranked players, for example rank 5 of 200
            // gives 2.5; with no ranked players the rate is 0.
            var rate = (_totalRankIndex == 0) ? 0 : (rank / (float)_totalRankIndex) * 100;
            rri.setRate(rate);
            rri.setRank(rank);
        }
        private void updateReward()
        {
            rewardGridController.removeAllItem();

            // Adds one reward row per template in the table, in the table's enumeration order.
            IEnumerator<RaidRankRewardTemplate> enumerator = BaseDataTable<RaidRankRewardTable, RaidRankRewardTemplate, DataCode.Value>.instance.templates.GetEnumerator();
            while ( enumerator.MoveNext() )
            {
                RaidRankRewardTemplate template = enumerator.Current;

                addRewardItem( template );
            }

            rewardGridController.reposition();
            rewardScrollview.ResetPosition();
        }

        private void addRewardItem(RaidRankRewardTemplate template)
        {
            GameObject itemObj = rewardGridController.addItem();

            RaidRankRewardItem rri = itemObj.GetComponent<RaidRankRewardItem>();

            rri.setItem(template);
        }

        private enum PageButton
        {
            Prev,
            Next,
            First,
            End
        }
        
        void showRankPage(int pageNumber)
        {
            // The label is written before the request, so it shows the new page while its list is
            // still loading; it reads _curRankPage, which is the value every caller passes.
            guiLinker.page.text = string.Format("{0} / {1}", _curRankPage , _totalPage);
            reqRankList(pageNumber);
        }

        private void setMyRankInfo()
        {
            var myInfo = Account.instance.raidRankInfo;
            guiLinker.myInfo.score.text = L10n.toIntString( myInfo.score );
            guiLinker.myInfo.name.text = Account.instance.accountNick;
            guiLinker.myInfo.rate.text = string.Format("{0:F2}%", myInfo.rankRatio);
            setRank();
        }

        private void setRank()
        {
            var rank = Account.instance.raidRankInfo.rank;

            // Ranks up to 3 use a medal sprite; any higher rank shows the localized rank text
            // instead.
            var specialRank = (rank <= 3);
            guiLinker.myInfo.rankSprite.gameObject.SetActive(specialRank);
            guiLinker.myInfo.rankLabel.gameObject.SetActive(!specialRank);

            if (specialRank)
            {
                guiLinker.myInfo.rankSprite.spriteName = ContentHelper.Etc.getRaidRankSpriteName( (int)rank );
            }
            else
            {
                guiLinker.myInfo.rankLabel.text =
                    string.Format(L10n.getText("txt_ui_guild_totalwar_rank_1"), L10n.toIntString( rank ) );
            }
        }

        #region GUI Link Event

        /// <summary>
        /// Moves the page within 1 and _totalPage, for example Next on page 5 of 5 stays on 5, and
        /// sends no request when the page does not change. A change also resets the saved scroll
        /// amount before the new page is requested.
        /// </summary>
        private void pageButton(PageButton button)
        {
            var preIndex = _curRankPage;
            switch (button)
            {
                case PageButton.Prev:
                    {
                        _curRankPage = Mathf.Max(1, _curRankPage -= 1);
                        break;
                    }
                case PageButton.Next:
                    {
                        _curRankPage = (int) Mathf.Min( _totalPage, _curRankPage += 1 );
                        break;
                    }
                case PageButton.First:
                    {
                        _curRankPage = 1;
                        break;
                    }
                case PageButton.End:
                    {
                        _curRankPage = (int) _totalPage;
                        break;
                    }
            }
            if (preIndex != _curRankPage)
            {
                var savedScrollView = scrollview.GetComponent<SaveScrollAmount>();
                if (savedScrollView)
                {
                    savedScrollView.initSavedScrollAmount();
                }
                    showRankPage(_curRankPage);
            }
        }

        private void reqRankList(int pageNumber)
        {
            var account = Account.instance;
            SessionManager.instance.getRaidRankerList(account.id, pageNumber,
                ( requestResultCode, value, retryCallback ) =>
                {
                    // On failure the error handler receives retryCallback so the request can be
                    // retried; on success the received list replaces the previous page and the
                    // grid is rebuilt.
                    if (SessionManager.isOK( requestResultCode ))
                    {
                        _curPageRankList = new Protocol.RaidRankerList();
                        _curPageRankList = value;

                        updateRank();
                    }
                    else
                    {
                        SessionManager.instance.requestErrorAction( requestResultCode, retryCallback );
                    }
                } );
        }

        private void reqMyRankList()
        {
            var account = Account.instance;
            // A rank of 0 means the player has no raid rank, so a message is shown instead of
            // sending a request.
            if(account.raidRankInfo.rank == 0)
            {
                CommonMessageBox.instance.showOk(L10n.getText("txt_ui_raid_rank_notting"), null);
                return;
            }
            
            SessionManager.instance.getRaidRankerListAroundMe(account.id,
                ( requestResultCode, value, retryCallback ) =>
                {
                    if (SessionManager.isOK( requestResultCode ))
                    {
                        // The page is derived from the first rank returned: start_rank 250 gives
                        // 250 / 100 = 2 in integer division, plus 1 gives page 3.
                        _curRankPage = value.start_rank / 100;
                        _curRankPage++;

                        _curPageRankList = value;
                        guiLinker.page.text = string.Format("{0} / {1}", _curRankPage, _totalPage);

                        updateRank(true);
                    }
                    else
                    {
                        SessionManager.instance.requestErrorAction( requestResultCode, retryCallback );
                    }
                } );
        }

        public void gevNextPage()
        {
            pageButton(PageButton.Next);
        }
        public void gevPrevPage()
        {
            pageButton(PageButton.Prev);
        }
        public void gevEndPage()
        {
            pageButton(PageButton.End);
        }
        public void gevFirstPage()
        {
            pageButton(PageButton.First);
        }
        public void gevRewardList()
        {
            updateReward();
            _rewardPopup.SetActive(true);
        }
        public void gevRewardListClose()
        {
            _rewardPopup.SetActive(false);
        }
        public void gevMyRankPage()
        {
            scrollview.Press(true);
            reqMyRankList();
        }
        public void gevClose()
        {
            // Hides rather than destroys the dialog, so _curRankPage survives and open resumes on
            // that page.
            base.gameObject.SetActive(false);
        }

        #endregion
    }
}
