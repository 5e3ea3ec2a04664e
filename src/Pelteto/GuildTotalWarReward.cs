/*
 * Shows a popup listing reward items. open activates it, passes each reward to
 * ContentHelper.Item.addItemInfo, then starts a coroutine that clears the grid, waits one frame
 * and adds one DialogPostRewardItem per reward. close stops that coroutine and hides the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
	public class GuildTotalWarReward : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private UIScrollView _scrollView;
		[UnityEngine.SerializeField]
		private GridController _gridController;
		[UnityEngine.SerializeField]
		private UILabel _emptyWindowLabel;
		private UnityEngine.Coroutine _updateRewardListCoroutine;

		private void Awake()
		{
			GUIDepthObject component = base.GetComponent<GUIDepthObject>();
			component.closeEvent = new Action(() =>
			{
				close();
			});
		}

		public void open(List<ItemInfo> rewards)
		{
			base.gameObject.SetActive(true);
			// With a null list the popup is shown, but the grid is neither cleared nor refilled,
			// so it keeps whatever it last held.
			if (rewards == null)
			{
				return;
			}
			for (int i = 0, iMax = rewards.Count; i < iMax; ++i)
			{
				ContentHelper.Item.addItemInfo(rewards[i]);
			}
			this._updateRewardListCoroutine = this.StartCoroutine(this.updateRewardList(rewards));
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

		private IEnumerator updateRewardList(List<ItemInfo> rewards)
		{
			this._gridController.removeAllItem();
			// One frame passes between clearing the grid and adding the new rows.
			yield return null;
			for (int i = 0, count = rewards.Count; i < count; i++)
			{
				this.addItem(rewards[i].itemDataCode, rewards[i].itemCount);
			}
			this._gridController.reposition();
			yield break;
		}

		private void addItem(DataCode.Value value, int count)
		{
			GameObject newItem = this._gridController.addItem(false);
			DialogPostRewardItem rewardItem = newItem.GetComponent<DialogPostRewardItem>();
			rewardItem.setData(value, count, false);
		}

		public void gevClose()
		{
			close();
		}
	}
}
