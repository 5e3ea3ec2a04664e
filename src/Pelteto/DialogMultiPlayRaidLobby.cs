using System;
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
		}

		public GUIRaidLobby guiLinker;

		private IMultiPlayRaidManagerCallback _raidCallback;

		public void open(IMultiPlayRaidManagerCallback raidCallback)
		{
			_raidCallback = raidCallback;
			base.init(L10n.getText("txt_ui_raid"), gameObject);
			guiLinker.raidName.text = L10n.getDataCodeName(raidCallback.getRaidCode());
			showMatching(false);
			raidCallback.lobbyDialogOpened(this);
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

		private void showMatching(bool isMatching)
		{
			guiLinker.startMatchingButton.SetActive(!isMatching);
			guiLinker.cancelMatchingButton.SetActive(isMatching);
		}
	}
}
