using System;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	/// <summary>
	/// Job change screen: the active avatar's job and the two branches (A and B) of its next job
	/// step. Once the job quest is cleared, the chosen branch is asked of the server; its supply
	/// items go to the inventory.
	/// </summary>
	public class DialogJobChange : DialogBase
	{
		[Serializable]
		public struct GUIJobChange
		{
			public UILabel currentJob;
			public UILabel[] branchNames;
			public UILabel[] branchDescs;
			public GameObject changeButton;
		}

		public GUIJobChange guiLinker;

		private DataCode.Value[] _branchCodes = new DataCode.Value[2];
		private int _selected;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_jobchange"), gameObject);
			_selected = 0;
			updateContents();
		}

		public void gevSelectBranchA()
		{
			_selected = 0;
		}

		public void gevSelectBranchB()
		{
			_selected = 1;
		}

		public void gevChange()
		{
			string message = string.Format(L10n.getText("txt_msg_jobchange_confirm"), L10n.getDataCodeName(_branchCodes[_selected]));
			MonoSingleton<CommonMessageBox>.instance.showYesNo(message, (MessageBoxAction action) => {
				if (action == MessageBoxAction.Yes)
				{
					reqChangeJob(_branchCodes[_selected]);
				}
			});
		}

		private void updateContents()
		{
			base.uiUpdate();

			Avatar avatar = Singleton<Account>.instance.activeAvatar;
			JobType.Value job = PlayerCode.getJobType(avatar.dataCode);
			JobStepType.Value step = PlayerCode.getJobStepType(avatar.dataCode);
			guiLinker.currentJob.text = L10n.getDataCodeName(avatar.dataCode);

			// None leads to the first step, a first step to the second, anything else to the third.
			JobStepType.Value nextA = JobStepType.isNone(step) ? JobStepType.Value.FirstA
				: JobStepType.isFirst(step) ? JobStepType.Value.SecondA : JobStepType.Value.ThirdA;
			_branchCodes[0] = PlayerCode.make(job, nextA);
			_branchCodes[1] = PlayerCode.make(job, nextA + 1);
			for (int i = 0; i < _branchCodes.Length; i++)
			{
				guiLinker.branchNames[i].text = L10n.getDataCodeName(_branchCodes[i]);
				guiLinker.branchDescs[i].text = L10n.getDataCodeDesc(_branchCodes[i]);
			}
			guiLinker.changeButton.SetActive(avatar.isJobChangable);
		}

		private void reqChangeJob(DataCode.Value targetCode)
		{
			Account account = Singleton<Account>.instance;
			Avatar avatar = account.activeAvatar;
			MonoSingleton<SessionManager>.instance.changeJob(account.id, avatar.id, targetCode, (RequestResultCode requestResultCode, JobChangeResult result, Action retryCallback) => {
				if (!SessionManager.isOK(requestResultCode))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
					return;
				}

				avatar.jobChanged(null, result.playerCode, false);
				if (null != result.supplyItems)
				{
					for (int i = 0; i < result.supplyItems.Count; i++)
					{
						account.inventory.createItem(result.supplyItems[i]);
					}
				}
				updateContents();
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_jobchange_complete"), null);
			});
		}
	}
}
