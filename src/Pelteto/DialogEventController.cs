using System;
using System.Collections;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Plays one dialog group line by line on the NPC talk object: the speaker's portrait, name
	/// and line. A tap (or the duration, when one is given) moves to the next line. After the last
	/// line the group's rewards are shown, if it has any, and then the callback runs.
	/// </summary>
	public class DialogEventController : MonoBehaviour
	{
		[SerializeField]
		private UITexture portrait;
		[SerializeField]
		private UILabel speakerName;
		[SerializeField]
		private UILabel message;
		[SerializeField]
		private UITexture background;
		[SerializeField]
		private DialogEventRewardPopup rewardPopup;

		private List<DialogGroupTemplate> _lines;
		private int _lineIndex;
		private int _rewardGroupId;
		private float _duration;
		private Action _callback;
		private bool _isPlaying;
		private Coroutine _autoNext;

		public bool isPlaying
		{
			get
			{
				return _isPlaying;
			}
		}

		public void startDialog(int groupId, DialogEventType type, int rewardGroupId, float duration, Action callback)
		{
			DialogGroupTable table = BaseDataTable<DialogGroupTable, DialogGroupTemplate, DataCode.Value>.instance;
			_lines = table.isInTable(groupId) ? new List<DialogGroupTemplate>(table.getTemplateListByGroupId(groupId)) : new List<DialogGroupTemplate>();
			_lines.Sort((lhs, rhs) => DialogEventCode.getOrder(lhs.eventGroupCode).CompareTo(DialogEventCode.getOrder(rhs.eventGroupCode)));
			_lineIndex = 0;
			_rewardGroupId = rewardGroupId;
			_duration = duration;
			_callback = callback;
			_isPlaying = true;
			rewardPopup.gameObject.SetActive(false);
			showLine();
		}

		public void gevNext()
		{
			if (!_isPlaying || rewardPopup.gameObject.activeSelf)
			{
				return;
			}

			_lineIndex++;
			showLine();
		}

		public void gevSkip()
		{
			if (!_isPlaying || rewardPopup.gameObject.activeSelf)
			{
				return;
			}

			_lineIndex = _lines.Count;
			showLine();
		}

		public void gevRewardClose()
		{
			rewardPopup.gevClose();
		}

		private void showLine()
		{
			if (null != _autoNext)
			{
				StopCoroutine(_autoNext);
				_autoNext = null;
			}
			if (_lineIndex >= _lines.Count)
			{
				endDialog();
				return;
			}

			Schemas.dialog_group_t entry = _lines[_lineIndex].entry;
			DataCode.Value npcCode = (DataCode.Value)entry.illust_npc_code;
			// Lines without an NPC are spoken by the player's own avatar.
			if (DataCode.isValid(npcCode))
			{
				NpcTemplate npc = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate(npcCode);
				portrait.mainTexture = MonoSingleton<ResourceManager>.instance.loadTalkTexture(npc.entry.dialog_portrait_name);
				speakerName.text = L10n.getDataCodeName(npcCode);
			}
			else
			{
				Avatar avatar = Singleton<Account>.instance.activeAvatar;
				portrait.mainTexture = MonoSingleton<ResourceManager>.instance.loadTalkTexture(avatar.dialogPortraitName);
				speakerName.text = avatar.name;
			}
			message.text = L10n.getDataCodeDesc(_lines[_lineIndex].eventGroupCode);
			if (!string.IsNullOrEmpty(entry.bg_image_name))
			{
				background.mainTexture = MonoSingleton<ResourceManager>.instance.loadDialogBgTexture(entry.bg_image_name);
			}
			if (!string.IsNullOrEmpty(entry.sound_effect_name))
			{
				MonoSingleton<AudioManager>.instance.playEffectSound(entry.sound_effect_name);
			}

			if (0 < _duration)
			{
				_autoNext = StartCoroutine(nextAfterDuration());
			}
		}

		private IEnumerator nextAfterDuration()
		{
			yield return new WaitForSeconds(_duration);
			_autoNext = null;
			gevNext();
		}

		private void endDialog()
		{
			List<DialogEventRewardTemplate> rewards = 0 == _rewardGroupId ? new List<DialogEventRewardTemplate>()
				: BaseDataTable<DialogEventRewardTable, DialogEventRewardTemplate, DataCode.Value>.instance.getRewardList(_rewardGroupId, Singleton<Account>.instance.activeAvatar.dataCode);
			if (0 == rewards.Count)
			{
				finish();
				return;
			}

			ItemInfo[] items = new ItemInfo[rewards.Count];
			for (int i = 0; i < rewards.Count; i++)
			{
				items[i] = new ItemInfo((DataCode.Value)rewards[i].entry.item_code, (int)rewards[i].entry.item_count);
			}
			// The server sends the rewards to the post; the popup shows them once it has.
			Account account = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.recvDialogEventReward(account.id, account.activeAvatar.id, _rewardGroupId, (RequestResultCode requestResultCode, PostList value, Action retryCallback) =>
			{
				if (!SessionManager.isOK(requestResultCode))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					finish();
					return;
				}
				rewardPopup.setReward(L10n.getText("txt_ui_reward"), items, finish);
			});
		}

		/// <summary>
		/// The talk object hides before the callback, which may start the next talk on it.
		/// </summary>
		private void finish()
		{
			_isPlaying = false;
			MonoSingleton<DialogEventManager>.instance.completeTalk();
			gameObject.SetActive(false);
			Action callback = _callback;
			_callback = null;
			if (null != callback)
			{
				callback();
			}
		}
	}
}
