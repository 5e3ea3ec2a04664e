/*
 * Fills one selectable row of the guild delegation list with a member's portrait, job, nickname,
 * level and a master or sub-master icon. setMemberInfo stores the member and the two manager ids,
 * then redraws. When the row's toggle is on, gevSelectItem passes the member's account id to
 * eventSelectDelegationTarget.
 */
using System;

using UnityEngine;

namespace Pelteto {
	public class DialogGuildDelegationListItem : MonoBehaviour {
		[SerializeField]
		private GUIGuildDelegationItem guiLinker;
		[Serializable]
		public struct GUIGuildDelegationItem {
			public UITexture portrait;
			public UILabel jobName;
			public UILabel accountName;
			public UILabel levelAndAvatarName;
			public UISprite managerIcon;
		}

		/// <summary>
		/// Starts with an empty handler, so invoking the event with no subscribers does not throw.
		/// </summary>
		public event Action<AccountId> eventSelectDelegationTarget = ((AccountId id) => { });
		private Protocol.GuildMemberInfo _memberInfo;
		private AccountId _masterId;
		private AccountId _subMasterId;
		private bool _defaultSelected;

		private UIToggle toggle;

		private string managerIconName = string.Empty;

		private void Awake()
		{
			toggle = GetComponent<UIToggle>();
		}

		public void setMemberInfo(Protocol.GuildMemberInfo info, AccountId master, AccountId subMaster, bool defaultSelected)
		{
			initialize();
			
			_memberInfo = info;
			_masterId = master;
			_subMasterId = subMaster;
			_defaultSelected = defaultSelected;
			
			updateContent();
		}

		/// <summary>
		/// The icon's sprite name set in the scene is saved once as the base name, then cleared.
		/// Rows that are reused keep the base name, and a member who is neither master nor
		/// sub-master shows no icon.
		/// </summary>
		private void initialize()
		{
			if (null != guiLinker.managerIcon) {
				if (string.IsNullOrEmpty(managerIconName)) {
					managerIconName = guiLinker.managerIcon.spriteName;
				}
				guiLinker.managerIcon.spriteName = string.Empty;
			}
		}

		private void updateContent()
		{
			DataCode.Value cardCode = DataCode.Value.Invalid;
			string nickname = string.Empty;
			cardCode = _memberInfo.playerCode;
			nickname = _memberInfo.nickname;
			
			PlayerTemplate template = BaseDataTable<PlayerTable, PlayerTemplate, DataCode.Value>.instance.getTemplate(cardCode);
			guiLinker.portrait.mainTexture = MonoSingleton<ResourceManager>.instance.loadCardIconTexture(template.portraitName);
			
			guiLinker.jobName.text = L10n.getDataCodeName(template.playerCode);
			guiLinker.accountName.text = nickname;
			if(null != guiLinker.levelAndAvatarName)
			{		
				guiLinker.levelAndAvatarName.text = string.Format("Lv{0} {1}", _memberInfo.level, _memberInfo.nickname);
			}
			if (null != guiLinker.managerIcon) {
				string managerSpriteName = string.Empty;
				// The master gets the base sprite and the sub-master gets the base plus "_Sub"; a
				// base of "Crown" gives "Crown_Sub".
				if (_masterId == _memberInfo.accountId) {
					managerSpriteName = managerIconName;
				} else if (_subMasterId == _memberInfo.accountId) {
					managerSpriteName = string.Format("{0}_Sub", managerIconName);
				}
				guiLinker.managerIcon.spriteName = managerSpriteName;
			}
			
			if (_defaultSelected) {
				// Fetches the UIToggle again into a local rather than using the field cached in
				// Awake.
				UIToggle toggle = GetComponent<UIToggle>();
				toggle.Set(true, true);
			}
		}
		
		/// <summary>
		/// Fires only when the toggle is on, so turning a row off raises no event.
		/// </summary>
		public void gevSelectItem()
		{
			if (toggle.value) {
				eventSelectDelegationTarget(_memberInfo.accountId);
			}
		}
	}
}
