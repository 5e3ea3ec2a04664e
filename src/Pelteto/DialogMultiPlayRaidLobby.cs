using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Party lobby of a multiplayer raid. The raid manager drives it through its callback: the
	/// lobby tells it when it opens and closes and when matching starts or stops.
	/// </summary>
	public class DialogMultiPlayRaidLobby : DialogBase
	{
		[Serializable]
		public struct GUIRaidLobby
		{
			public UILabel raidName;
			public GameObject startMatchingButton;
			public GameObject cancelMatchingButton;
			// The party's names: the player first, then the members.
			public UILabel[] memberNames;
		}

		public GUIRaidLobby guiLinker;

		private IMultiPlayRaidManagerCallback _raidCallback;
		private List<MultiPlayUserInfo> _members = new List<MultiPlayUserInfo>();

		public void open(IMultiPlayRaidManagerCallback raidCallback)
		{
			_raidCallback = raidCallback;
			base.init(L10n.getText("txt_ui_raid"), gameObject);
			guiLinker.raidName.text = L10n.getDataCodeName(raidCallback.getRaidCode());
			showMatching(false);
			updateMembers(new List<MultiPlayUserInfo>());
			raidCallback.lobbyDialogOpened(this);
		}

		/// <summary>
		/// The party as the raid manager holds it; an empty slot shows nothing.
		/// </summary>
		public void updateMembers(List<MultiPlayUserInfo> members)
		{
			_members = members;
			guiLinker.memberNames[0].text = Account.instance.activeAvatar.name;
			for (int i = 1; i < guiLinker.memberNames.Length; ++i)
			{
				guiLinker.memberNames[i].text = i <= members.Count ? members[i - 1].nickname : string.Empty;
			}
		}

		// A member's kick button, by its slot (1 for the first member).
		public void gevKick(int slot)
		{
			if (slot < 1 || slot > _members.Count)
			{
				return;
			}
			_raidCallback.kickMember((AvatarId)_members[slot - 1].avatarInfo.avatarId);
		}

		public override void closeDialogMenu()
		{
			base.closeDialogMenu();
			if (null != _raidCallback)
			{
				IMultiPlayRaidManagerCallback raidCallback = _raidCallback;
				_raidCallback = null;
				raidCallback.lobbyDialogClosed();
			}
		}

		public void gevStartMatching()
		{
			showMatching(true);
			_raidCallback.startMatching();
		}

		public void gevCancelMatching()
		{
			showMatching(false);
			_raidCallback.cancelMatching();
		}

		public void showMatching(bool isMatching)
		{
			guiLinker.startMatchingButton.SetActive(!isMatching);
			guiLinker.cancelMatchingButton.SetActive(isMatching);
		}
	}
}
