/*
 * Shows a guild total war ranking panel with three views: a cooperative damage ranking of guild
 * members, and the current and previous weekly competition rankings between guilds. open and every
 * UI handler go through updateByCategory. It switches the visible window and toggles, fetches a
 * list from SessionManager the first time a view is shown, then starts a coroutine that clears and
 * refills the matching grid. Fetched lists stay in their fields after close, so later visits reuse
 * them without a new request. Switching view or closing stops the tracked refill coroutine.
 */
using Pelteto.Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	public class GuildTotalWarRankInfo : MonoBehaviour
	{
		[SerializeField]
		private GameObject _coopWindow;
		[SerializeField]
		private UIScrollView _coopScrollView;
		[SerializeField]
		private GridController _coopGridController;
		/// <summary>
		/// Index 0 is the coop category toggle and index 1 the weekly category toggle, as
		/// updateByCategory sets them.
		/// </summary>
		[SerializeField]
		private UIToggle[] _rankingToggle;
		[SerializeField]
		private GameObject _competeWindow;
		[SerializeField]
		private UIScrollView _competeScrollView;
		[SerializeField]
		private GridController _competeGridController;
		/// <summary>
		/// Shown only in the two weekly views, hidden in the coop view, and indexed by the state's
		/// enum value minus one.
		/// </summary>
		[SerializeField]
		private UIToggle[] _weeklyRankingToggle;
		/// <summary>
		/// Shared by both windows; it is enabled with a view-specific message whenever the list
		/// being drawn is null or empty, and disabled otherwise.
		/// </summary>
		[SerializeField]
		private UILabel _emptyWindowLabel;
		/// <summary>
		/// Boundary means no view is shown yet, so the next updateByCategory always does a full
		/// refresh.
		/// </summary>
		private GuildTotalWarRankState _currentState;
		private Coroutine _updateRankListCoroutine;
		private Account _account;

		/// <summary>
		/// Each list is null until its first successful request and is reused after that; drawing
		/// sorts it in place.
		/// </summary>
		private List<GuildTotalWarDamageInfo> _coopInfoList;
		private List<GuildTotalWarCompetInfo> _weeklyRankingList;
		private List<GuildTotalWarCompetInfo> _prevWeeklyRankingList;

		private void Awake()
		{
			// Closing through the depth object's close event takes the same path as close, so any
			// pending refill is stopped too.
			GUIDepthObject component = base.GetComponent<GUIDepthObject>();
			component.closeEvent = new Action(() =>
			{
				close();
			});
			this._account = Singleton<Account>.instance;
		}

		public void open(GuildTotalWarRankState state)
		{
			// Resetting to Boundary defeats the same-state early return in updateByCategory, so
			// reopening on the previously shown view still redraws it.
			this._currentState = GuildTotalWarRankState.Boundary;
			base.gameObject.SetActive(true);
			this.updateByCategory(state);
		}

		public void close()
		{
			if (this._updateRankListCoroutine != null)
			{
				base.StopCoroutine(this._updateRankListCoroutine);
				this._updateRankListCoroutine = null;
			}
			base.gameObject.SetActive(false);
		}

		private void updateByCategory(GuildTotalWarRankState state)
		{
			// Selecting the view already shown returns without redrawing or touching the toggles.
			if (this._currentState == state)
			{
				return;
			}
			// A refill still waiting on its one-frame yield is stopped so it cannot draw the old
			// view into a grid after the switch.
			if (this._updateRankListCoroutine != null)
			{
				base.StopCoroutine(this._updateRankListCoroutine);
				this._updateRankListCoroutine = null;
			}
			if (state == GuildTotalWarRankState.CoopRanking)
			{
				this._coopWindow.SetActive(true);
				this._competeWindow.SetActive(false);
				// On the first visit the coroutine starts only in the request's success callback,
				// after the list field has been filled; on failure nothing is drawn.
				if (this._coopInfoList == null)
				{
					this.reqGetGuildTotalWarCoopInfo(delegate
					{
						this._updateRankListCoroutine = base.StartCoroutine(this.updateCoopRankList(this._coopInfoList));
					});
				}
				else
				{
					this._updateRankListCoroutine = base.StartCoroutine(this.updateCoopRankList(this._coopInfoList));
				}
			}
			else if (state == GuildTotalWarRankState.WeeklyRanking)
			{
				this._coopWindow.SetActive(false);
				this._competeWindow.SetActive(true);
				if (this._weeklyRankingList == null)
				{
					this.reqGetGuildTotalWarWeeklyRanking(delegate
					{
						this._updateRankListCoroutine = base.StartCoroutine(this.updateCompeteRankList(this._weeklyRankingList));

					});
				}
				else
				{
					this._updateRankListCoroutine = base.StartCoroutine(this.updateCompeteRankList(this._weeklyRankingList));
				}
			}
			else if (state == GuildTotalWarRankState.PrevWeeklyRanking)
			{
				this._coopWindow.SetActive(false);
				this._competeWindow.SetActive(true);
				if (this._prevWeeklyRankingList == null)
				{
					this.reqGetGuildTotalWarPrevWeeklyRanking(delegate
					{
						this._updateRankListCoroutine = base.StartCoroutine(this.updateCompeteRankList(this._prevWeeklyRankingList));
					});
				}
				else
				{
					this._updateRankListCoroutine = base.StartCoroutine(this.updateCompeteRankList(this._prevWeeklyRankingList));
				}
			}
			// The state is recorded at once, even while a request is still pending, so selecting
			// the same view again during the wait is ignored.
			this._currentState = state;
			if (state == GuildTotalWarRankState.CoopRanking)
			{
				this._rankingToggle[0].Set(true, true);
				for (int i = 0, iMax = this._weeklyRankingToggle.Length; i < iMax; ++i)
				{
					_weeklyRankingToggle[i].gameObject.SetActive(false);
				}
			}
			else if (state == GuildTotalWarRankState.WeeklyRanking || state == GuildTotalWarRankState.PrevWeeklyRanking)
			{
				this._rankingToggle[1].Set(true, true);
				for (int i = 0, iMax = this._weeklyRankingToggle.Length; i < iMax; ++i)
				{
					_weeklyRankingToggle[i].gameObject.SetActive(true);
				}
				// The index is the enum value minus one, so the values of WeeklyRanking and
				// PrevWeeklyRanking, minus one, must be valid indices into _weeklyRankingToggle in
				// matching order.
				this._weeklyRankingToggle[(int)this._currentState - 1].Set(true, true);
			}
		}

		/// <summary>
		/// Clears the coop grid, lets one frame pass, then adds the rows and resets the scroll
		/// position.
		/// </summary>
		private IEnumerator updateCoopRankList(List<GuildTotalWarDamageInfo> infoList)
		{
			this._coopGridController.removeAllItem();
			yield return null;
			this.addCoopRankItems(infoList);
			this._coopScrollView.ResetPosition();
			yield break;
		}

		private IEnumerator updateCompeteRankList(List<GuildTotalWarCompetInfo> infoList)
		{
			this._competeGridController.removeAllItem();
			yield return null;
			this.addCompeteItems(infoList);
			this._competeScrollView.ResetPosition();
			yield break;
		}

		/// <summary>
		/// Adds the player's own entry first as a highlighted row, then every entry in damage
		/// order, so the own entry also appears again at its place in the full list.
		/// </summary>
		private void addCoopRankItems(List<GuildTotalWarDamageInfo> infoList)
		{
			if (infoList == null || infoList.Count <= 0)
			{
				this._emptyWindowLabel.enabled = true;
				this._emptyWindowLabel.text = L10n.getText("txt_msg_guildtotalwar_no_entry_member");
				return;
			}
			this._emptyWindowLabel.enabled = false;
			// Sorted in place by sortDamage, highest damage first; each row's rank is its 1-based
			// position in this sorted list.
			infoList.Sort(new Comparison<GuildTotalWarDamageInfo>(this.sortDamage));
			for (int i = 0, iMax = infoList.Count; i < iMax; ++i)
			{
				GuildTotalWarDamageInfo rankDetailInfo = infoList[i];
				if (rankDetailInfo.accountId == (long)(ulong)this._account.id)
				{
					GuildMemberInfo myData = Singleton<Account>.instance.guild.findGuildMember(this._account.id);
					GameObject newItem = this._coopGridController.addItem(false);
					GuildTotalWarRankInfoItem item = newItem.GetComponent<GuildTotalWarRankInfoItem>();
					item.openCoopRankInfo(true);
					item.setCoopRankInfo(myData, (ulong)rankDetailInfo.totalDamage, i + 1);
					// Only the first entry that matches the player's account gets the highlighted
					// row.
					break;
				}
			}
			for (int i = 0, iMax = infoList.Count; i < iMax; ++i)
			{
				GuildTotalWarDamageInfo rankDetailInfo = infoList[i];
				// Entries whose account is not found among the current guild members are skipped,
				// but i still advances, so ranks keep gaps: if index 1 is skipped, the rows shown
				// are ranks 1 and 3.
				GuildMemberInfo member = Singleton<Account>.instance.guild.findGuildMember((AccountId)(ulong)rankDetailInfo.accountId);
				if (member == null)
				{
					continue;
				}

				GameObject newItem = this._coopGridController.addItem(false);
				GuildTotalWarRankInfoItem item = newItem.GetComponent<GuildTotalWarRankInfoItem>();
				item.openCoopRankInfo(false);
				item.setCoopRankInfo(member, (ulong)rankDetailInfo.totalDamage, i + 1);
			}
			this._coopGridController.reposition();
		}

		/// <summary>
		/// Orders by totalDamage descending: with lhs 500 and rhs 900 it returns 1, placing 900
		/// first. Ties return 0, and List.Sort is not stable, so tied entries may come in any
		/// order.
		/// </summary>
		private int sortDamage(GuildTotalWarDamageInfo lhs, GuildTotalWarDamageInfo rhs)
		{
			if (rhs.totalDamage > lhs.totalDamage)
			{
				return 1;
			}
			else if (rhs.totalDamage < lhs.totalDamage)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Orders by the server's rank field ascending, so rank 1 comes first.
		/// </summary>
		private int sortRank(GuildTotalWarCompetInfo lhs, GuildTotalWarCompetInfo rhs)
		{
			return lhs.rank - rhs.rank;
		}

		/// <summary>
		/// Same two-pass layout as the coop list: the own guild comes first as a highlighted row,
		/// then every guild in rank order including the own one. Rows show the rank field from the
		/// server, not the list position.
		/// </summary>
		private void addCompeteItems(List<GuildTotalWarCompetInfo> infoList)
		{
			if (infoList == null || infoList.Count <= 0)
			{
				this._emptyWindowLabel.enabled = true;
				this._emptyWindowLabel.text = L10n.getText("txt_msg_guildtotalwar_no_entry_guild");
				return;
			}
			this._emptyWindowLabel.enabled = false;
			infoList.Sort(new Comparison<GuildTotalWarCompetInfo>(this.sortRank));
			for (int i = 0, iMax = infoList.Count; i < iMax; ++i)
			{
				GuildTotalWarCompetInfo competeInfo = infoList[i];
				if (competeInfo.guildId == this._account.guild.guildId)
				{
					GameObject newItem = this._competeGridController.addItem(false);
					GuildTotalWarRankInfoItem item = newItem.GetComponent<GuildTotalWarRankInfoItem>();
					item.openCompeteRankInfo(true);
					item.setCompeteRankInfo(competeInfo);
					break;
				}
			}
			for (int i = 0, iMax = infoList.Count; i < iMax; ++i)
			{
				GuildTotalWarCompetInfo competeInfo = infoList[i];
				GameObject newItem = this._competeGridController.addItem(false);
				GuildTotalWarRankInfoItem item = newItem.GetComponent<GuildTotalWarRankInfoItem>();
				item.openCompeteRankInfo(false);
				item.setCompeteRankInfo(competeInfo);
			}
			this._competeGridController.reposition();
		}

		/// <summary>
		/// On success stores the list and runs callback; on failure passes the result code and
		/// retry action to SessionManager.requestErrorAction, and callback does not run.
		/// </summary>
		private void reqGetGuildTotalWarCoopInfo(Action callback)
		{
			MonoSingleton<SessionManager>.instance.getGuildTotalWarCoopDamageList(_account.id, delegate (RequestResultCode requestResultCode, GuildTotalWarCoopDamageList value, Action retryCallback) {
				if (SessionManager.isOK(requestResultCode))
				{
					this._coopInfoList = value.totalDamageList;
					if (callback != null)
					{
						callback(); 
					}
				}
				else
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
				}
			});
		}

		/// <summary>
		/// Differs from reqGetGuildTotalWarPrevWeeklyRanking only in passing false instead of true
		/// and in the field it fills.
		/// </summary>
		private void reqGetGuildTotalWarWeeklyRanking(Action callback)
		{
			MonoSingleton<SessionManager>.instance.getGuildTotalWarCompetList(_account.id, false, delegate (RequestResultCode requestResultCode, GuildTotalWarCompetList value, Action retryCallback) {
				if (SessionManager.isOK(requestResultCode))
				{
					this._weeklyRankingList = value.list;
					if (callback != null)
					{
						callback();
					}
				}
				else
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
				}
			});
		}

		private void reqGetGuildTotalWarPrevWeeklyRanking(Action callback)
		{
			MonoSingleton<SessionManager>.instance.getGuildTotalWarCompetList(_account.id, true, delegate (RequestResultCode requestResultCode, GuildTotalWarCompetList value, Action retryCallback) {
				if (SessionManager.isOK(requestResultCode))
				{
					this._prevWeeklyRankingList = value.list;
					if (callback != null)
					{
						callback();
					}
				}
				else
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
				}
			});
		}

		public void gevClose()
		{
			close();
		}

		public void gevSelectCoopRankInfo()
		{
			this.updateByCategory(GuildTotalWarRankState.CoopRanking);
		}

		/// <summary>
		/// Selecting the competition category always opens the current weekly view, the same as
		/// gevShowWeeklyRanking.
		/// </summary>
		public void gevSelectCompeteRankInfo()
		{
			this.updateByCategory(GuildTotalWarRankState.WeeklyRanking);
		}

		public void gevShowWeeklyRanking()
		{
			updateByCategory(GuildTotalWarRankState.WeeklyRanking);
		}

		public void gevShowPrevWeeklyRanking()
		{
			updateByCategory(GuildTotalWarRankState.PrevWeeklyRanking);
		}
	}
}
