/*
 * Shows the account's post box. Activating the dialog requests the GM message list and the mail
 * list, and the mail request redraws through updateContents when it returns. updateContents is the
 * single redraw path. It clears the current tab's new count, empties both grids and refills one of
 * them. GM messages come from account.gmMessageList, skipping expired ones; everything else comes
 * from account.posts filtered by getTabType. It then sets the empty label and every tab's
 * new-marker. Claiming one post or all posts goes through SessionManager, and on success the
 * account is updated and the box redrawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	/// <summary>
	/// Post box: the account's posts by tab (shoes and raid tickets, gold, carrots, everything
	/// else) and the GM messages. Opening a tab clears its new count.
	/// </summary>
	public class DialogPost : DialogBase
	{
		/// <summary>
		/// Account keeps a new count per tab and walks the values 0 to 4.
		/// </summary>
		public enum PostTabType
		{
			Shoes = 0,
			Gold,
			Carrot,
			Summon,
			GmMsg,
		}

		/// <summary>
		/// Compares tabs by value and hashes a tab to its underlying integer, so equal tabs always
		/// share a hash.
		/// </summary>
		public class PostTableTypeComparer : IEqualityComparer<PostTabType>
		{
			public bool Equals(PostTabType x, PostTabType y)
			{
				return x == y;
			}

			public int GetHashCode(PostTabType obj)
			{
				return (int)obj;
			}
		}

		[Serializable]
		public struct GUIPost
		{
			public GridController postGrid;
			public GridController gmMsgGrid;
			public UIScrollView scrollView;
			public UIToggle[] tabs;
			public GameObject[] tabNews;
			public GameObject emptyLabel;
		}

		public GUIPost guiLinker;

		/// <summary>
		/// Starts on Shoes until a tab toggle changes it.
		/// </summary>
		private PostTabType _tab = PostTabType.Shoes;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_post"), gameObject);
			Account account = Singleton<Account>.instance;
			account.reqUpdateGmMsgList();
			account.reqUpdateMailList(updateContents);
		}

		/// <summary>
		/// Each tab toggle calls this; the toggle that is on picks the tab.
		/// </summary>
		public void gevTab()
		{
			// Toggle i maps to enum value i, so toggles must be in enum order. There is no break,
			// so the last toggle that is on wins. If none is on, _tab keeps its old value.
			for (int i = 0; i < guiLinker.tabs.Length; i++)
			{
				if (guiLinker.tabs[i].value)
				{
					_tab = (PostTabType)i;
				}
			}
			updateContents();
		}

		static private PostTabType getTabType(PostData data)
		{
			// Fatigue and raid tickets map to Shoes, gold to Gold, and cash, sub-cash and cash
			// points to Carrot. Every other item code falls to Summon. GmMsg is never returned,
			// because GM messages come from their own list.
			if (PropertyTable.fatigueCode == data.itemCode || PropertyTable.raidTicketCode == data.itemCode)
			{
				return PostTabType.Shoes;
			}
			if (PropertyTable.goldCode == data.itemCode)
			{
				return PostTabType.Gold;
			}
			if (PropertyTable.cashCode == data.itemCode || PropertyTable.subCashCode == data.itemCode || PropertyTable.cashPointCode == data.itemCode)
			{
				return PostTabType.Carrot;
			}
			return PostTabType.Summon;
		}

		private void updateContents()
		{
			Account account = Singleton<Account>.instance;
			// Cleared before the markers are redrawn below, so the open tab never shows as new.
			account.resetNewPostsCount(_tab);
			base.uiUpdate();
			base.updateGameInfoPost();

			// Both grids are emptied on every redraw, but only the one for the current tab is
			// refilled.
			guiLinker.postGrid.removeAllItem();
			guiLinker.gmMsgGrid.removeAllItem();
			int count = 0;
			if (PostTabType.GmMsg == _tab)
			{
				for (int i = 0; i < account.gmMessageList.Count; i++)
				{
					GmMessageData message = account.gmMessageList[i];
					// Expired messages are skipped and do not count, so a tab holding only expired
					// messages shows the empty label.
					if (DateTimeUtil.isExpired(message.expireDateTime))
					{
						continue;
					}
					GameObject row = guiLinker.gmMsgGrid.addItem(false);
					setLabel(guiLinker.gmMsgGrid, row, "Title", message.title);
					setLabel(guiLinker.gmMsgGrid, row, "Contents", message.contents);
					count++;
				}
			}
			else
			{
				for (int i = 0; i < account.posts.Count; i++)
				{
					PostData post = account.posts[i];
					if (getTabType(post) != _tab)
					{
						continue;
					}
					GameObject row = guiLinker.postGrid.addItem(false);
					// Each row keeps its PostData on its PostItem component.
					row.GetComponent<PostItem>().postData = post;
					row.GetComponent<DialogPostRewardItem>().setData(post.itemCode, post.itemCount, true);
					count++;
				}
			}
			guiLinker.postGrid.reposition();
			guiLinker.gmMsgGrid.reposition();
			guiLinker.scrollView.ResetPosition();
			// count covers only the rows added for the current tab.
			guiLinker.emptyLabel.SetActive(0 == count);

			for (int i = 0; i < guiLinker.tabNews.Length; i++)
			{
				// Marker i follows enum order. The GmMsg marker asks hasNewGmMsg, and every other
				// marker asks hasNewPosts for its tab.
				guiLinker.tabNews[i].SetActive(PostTabType.GmMsg == (PostTabType)i ? account.hasNewGmMsg() : account.hasNewPosts((PostTabType)i));
			}
		}

		/// <summary>
		/// Claims one post: its goods go to the account and the post leaves the box.
		/// </summary>
		public void receivePost(PostData post)
		{
			Account account = Singleton<Account>.instance;
			// On failure, requestErrorAction gets the retry callback and the account is left
			// unchanged.
			MonoSingleton<SessionManager>.instance.receivePost(account.id, post.postId, (RequestResultCode requestResultCode, ReceivedPostItem value, Action retryCallback) => {
				if (!SessionManager.isOK(requestResultCode))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					return;
				}
				// The post is removed and its goods added before the redraw, so the list and the
				// counts agree. The message shows the item name and count from the post.
				account.removeRewardedPostItem(post.postId);
				account.addItem(value.item);
				updateContents();
				MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_post_received"), L10n.getDataCodeName(post.itemCode), post.itemCount.toIntString()), null);
			});
		}

		/// <summary>
		/// Claims every gold, carrot and sub-carrot post at once; the box is fetched again for what is
		/// left.
		/// </summary>
		public void gevReceiveAll()
		{
			Account account = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.receivePostsAtOnce(account.id, (RequestResultCode requestResultCode, ReceivePostsAtOnce value, Action retryCallback) => {
				if (!SessionManager.isOK(requestResultCode))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					return;
				}
				ContentManager content = MonoSingleton<ContentManager>.instance;
				// The server returns the totals received, and each is pushed to the matching
				// currency.
				content.pushGameConfig(ConsumableItemType.Value.Gold, value.addGold);
				content.pushGameConfig(ConsumableItemType.Value.Cash, value.addCash);
				content.pushGameConfig(ConsumableItemType.Value.SubCash, value.addSubCash);
				// Local posts are dropped and the mail list fetched again, so the redraw shows
				// only the posts the server still holds.
				account.posts.Clear();
				account.reqUpdateMailList(updateContents);
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_post_received_all"), null);
			});
		}

		private void setLabel(GridController grid, GameObject row, string childName, string text)
		{
			// A row with no child of that name is skipped without error.
			GameObject child = grid.getChildObjectInItem(row, childName);
			if (null != child)
			{
				child.GetComponent<UILabel>().text = text;
			}
		}
	}
}
