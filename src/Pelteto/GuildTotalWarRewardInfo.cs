/*
 * Shows the guild total war reward tables in two categories, cooperation and competition, switched
 * with toggles. open and both category handlers go through updateByCategory. It restarts a
 * coroutine that clears the grid and, one frame later, fills it from the static data table that
 * matches _currentState. One item prefab renders both categories.
 */
using Pelteto.Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	public class GuildTotalWarRewardInfo : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		private UIScrollView _scrollView;
		[SerializeField]
		private GridController _gridController;
		[SerializeField]
		private UIToggle[] _toggle;
		private Coroutine _updateRewardListCoroutine;
		/// <summary>
		/// Boundary means no category is shown; open resets to it so the next updateByCategory
		/// always redraws.
		/// </summary>
		private GuildTotalWarRewardMenuState _currentState = GuildTotalWarRewardMenuState.Boundary;

		private void Awake()
		{
			GUIDepthObject component = base.GetComponent<GUIDepthObject>();
			component.closeEvent = new Action(() =>
			{
				close();
			});
		}

		public void open(GuildTotalWarRewardMenuState state)
		{
			this._currentState = GuildTotalWarRewardMenuState.Boundary;
			base.gameObject.SetActive(true);
			this.updateByCategory(state);
		}

		public void close()
		{
			if (this._updateRewardListCoroutine != null)
			{
				base.StopCoroutine(this._updateRewardListCoroutine);
				this._updateRewardListCoroutine = null;
			}
			base.gameObject.SetActive(false);
		}

		private void updateByCategory(GuildTotalWarRewardMenuState state)
		{
			if (this._currentState == state)
			{
				return;
			}
			if (this._updateRewardListCoroutine != null)
			{
				base.StopCoroutine(this._updateRewardListCoroutine);
				this._updateRewardListCoroutine = null;
			}
			// StartCoroutine runs the body up to its first yield at once, so the grid is cleared
			// now. The category branch runs next frame and reads the _currentState set on the
			// following line.
			this._updateRewardListCoroutine = this.StartCoroutine(this.updateRewardList());
			this._currentState = state;
			// The toggle index is the enum value itself, so CooperationReward and
			// CompetitionReward must match the order of _toggle.
			this._toggle[(int)this._currentState].Set(true, true);
		}

		private IEnumerator updateRewardList()
		{
			this._gridController.removeAllItem();
			yield return null;
			// A state other than these two categories leaves the grid empty.
			if (_currentState == GuildTotalWarRewardMenuState.CooperationReward)
			{
				this.addCoopRewardItem();
			}
			else if(_currentState == GuildTotalWarRewardMenuState.CompetitionReward)
			{
				this.addCompeteRewardItem();
			}
			this._scrollView.ResetPosition();
			yield break;
		}

		private void addCoopRewardItem()
		{
			var coopRewards = BaseDataTable<GuildTotalWarCoopRewardTable, GuildTotalWarCoopRewardTemplate, DataCode.Value>.instance.templates;
			IEnumerator<GuildTotalWarCoopRewardTemplate> iterator = coopRewards.GetEnumerator();
			List<GuildTotalWarCoopRewardTemplate> rewardList = new List<GuildTotalWarCoopRewardTemplate>();
			// isFromVillage becomes true if any template has a valid third reward; every row then
			// gets the three-slot layout.
			var isFromVillage = false;
			while (iterator.MoveNext())
			{
				if (DataCode.isValid(iterator.Current.rewrd3Type))
				{
					isFromVillage = true;
				}
				// Inserting at index 0 reverses table order: templates enumerated as A, B, C are
				// shown as C, B, A.
				rewardList.Insert(0, iterator.Current);
			}
			for (int i = 0, iMax = rewardList.Count; i < iMax; ++i)
			{
				GameObject newItem = this._gridController.addItem(false);
				GuildTotalWarRewardInfoItem item = newItem.GetComponent<GuildTotalWarRewardInfoItem>();
				item.updateCoopReward(rewardList[i], isFromVillage);
			}
			this._gridController.reposition();
		}

		private void addCompeteRewardItem()
		{
			var competeRewards = BaseDataTable<GuildTotalWarCompeteRewardTable, GuildTotalWarCompeteRewardTemplate, DataCode.Value>.instance.templates;
			IEnumerator<GuildTotalWarCompeteRewardTemplate> iterator = competeRewards.GetEnumerator();
			List<GuildTotalWarCompeteRewardTemplate> rewardList = new List<GuildTotalWarCompeteRewardTemplate>();
			var isFromVillage = false;
			while (iterator.MoveNext())
			{
				if (DataCode.isValid(iterator.Current.rewrd3Type))
				{
					isFromVillage = true;
				}
				// Competition rewards keep the table's enumeration order.
				rewardList.Add(iterator.Current);
			}
			for (int i = 0, iMax = rewardList.Count; i < iMax; ++i)
			{
				GameObject newItem = this._gridController.addItem(false);
				GuildTotalWarRewardInfoItem item = newItem.GetComponent<GuildTotalWarRewardInfoItem>();
				item.updateCompeteReward(rewardList[i], isFromVillage);
			}

			this._gridController.reposition();
		}

		public void gevClose()
		{
			close();
		}

		public void gevSelectCooperationReward()
		{
			this.updateByCategory(GuildTotalWarRewardMenuState.CooperationReward);
		}

		public void gevSelectCompetitionReward()
		{
			this.updateByCategory(GuildTotalWarRewardMenuState.CompetitionReward);
		}
	}
}
