/*
 * Sends a friendly-duel invitation to another account and shows a 60-second progress popup while
 * waiting for the answer. show() first goes through the pet active point warning popup and builds
 * this popup only inside its callback. The answer arrives through inviteAccepted or
 * inviteRejected. Acceptance hands over to FriendlyDualMatcher under the same UIRoot; rejection
 * shows the reason. A confirmed close or the timer running out sends a cancel message to the
 * invited account before the popup is destroyed.
 */
using Pelteto;
using Pelteto.Protocol;
using System;
using System.Collections;
using UnityEngine;

namespace Pelteto
{
	public class FriendlyDualRequester : MonoBehaviour
	{
		public static FriendlyDualRequester instance { get; private set; }
		private ProgressBox _progressBox;
		/// <summary>
		/// Invited account, kept so a cancel message can be sent to it later.
		/// </summary>
		private AccountId _toAccountId;

		private void Awake()
		{
			_progressBox = GetComponent<ProgressBox>();
			_progressBox.setProgress(0f, null);
		}

		private void closeClicked()
		{
			string text = L10n.getText("txt_query_friendlydual_cancel_request");
			MonoSingleton<CommonMessageBox>.instance.showYesNo(text, delegate(MessageBoxAction action)
			{
				if (action == MessageBoxAction.Yes)
				{
					// The cancel message goes out before the popup is destroyed.
					cancelRequest();
					close();
				}
			});
		}

		public static void show(UIRoot uiRoot, AccountId accountId, string nickname)
		{
			MonoSingleton<ContentManager>.instance.petActivePointWarningPopup(isCheckEnterPoint: false, delegate
			{
				instance = loadPrefab(uiRoot);
				instance.start(accountId, nickname);
			});
		}

		public void inviteAccepted(AcceptMessageInfo info)
		{
			close();
			// Unity defers Destroy to the end of the frame, so the UIRoot can still be found from
			// this object after close().
			UIRoot uIRoot = NGUITools.FindInParents<UIRoot>(base.gameObject);
			FriendlyDualMatcher.show(uIRoot, info.asFromAccountId, info.fromNickname, info.asFromAvatarId);
		}

		public void inviteRejected(RejectMessageInfo info)
		{
			close();
			string message = info.getMessage();
			MonoSingleton<CommonMessageBox>.instance.showOk(message);
		}

		private static FriendlyDualRequester loadPrefab(UIRoot uiRoot)
		{
			GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("progress_box");
			GameObject gameObject = NGUITools.AddChild(uiRoot.gameObject, prefab);
			gameObject.SetActive(value: true);
			return gameObject.GetComponent<FriendlyDualRequester>();
		}

		private void start(AccountId accountId, string nickname)
		{
			GUIDepthObject gUIDepthObject = base.gameObject.GetComponent<GUIDepthObject>();
			gUIDepthObject.closeEvent = new Action(closeClicked);
			ProgressBox progressBox = GetComponent<ProgressBox>();
			progressBox.eventClose += new ProgressBox.CloseDelegate(closeClicked);
			_progressBox.setTitle(L10n.getText("txt_ui_friendly_dual"));
			string arg = string.Format(Colors.accountNameColor, nickname);
			string message = string.Format(L10n.getText("txt_msg_friendlydual_requesting_1"), arg);
			_progressBox.setMessage(message);
			_toAccountId = accountId;
			// The invitation is sent after the popup text is set and before the timer starts.
			MonoSingleton<ChatManager>.instance.sendFriendlyDualInvitationMessage(accountId);
			StartCoroutine(doProgressTimer());
		}

		private void close()
		{
			UnityEngine.Object.Destroy(base.gameObject);
			instance = null;
		}

		private void cancelRequest()
		{
			MonoSingleton<ChatManager>.instance.sendFriendlyDualCancelInvitationMessage(_toAccountId);
		}

		private IEnumerator doProgressTimer()
		{
			float elapsedTime = 0f;
			while (true)
			{
				elapsedTime += Time.deltaTime;
				// Example: after 45.8 s the label shows "45 / 60" and the bar is at about 0.76.
				string text = string.Format("{0} / {1}", (int)elapsedTime, 60);
				_progressBox.setProgress(elapsedTime / 60f, text);
				if (elapsedTime >= 60f)
				{
					break;
				}
				yield return null;
			}
			cancelRequest();
			close();
		}
	}
}
