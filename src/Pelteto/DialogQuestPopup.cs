using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Town quest popup opened by a square NPC: each town quest with its progress, rewardable
	/// ones first.
	/// </summary>
	public class DialogQuestPopup : DialogBase
	{
		[Serializable]
		public struct GUIQuestPopup
		{
			public GridController questGrid;
			public UIScrollView scrollView;
			public GameObject emptyLabel;
		}

		public GUIQuestPopup guiLinker;

		/// <summary>
		/// The NPC's event type only decides that the popup opens; every NPC shows the town
		/// quests, asked of the server again first.
		/// </summary>
		public void initEventType(SquareEventType eventType)
		{
			base.init(L10n.getText("txt_ui_quest"), gameObject);
			QuestManager questMgr = Singleton<Account>.instance.questMgr;
			// reqQuestList asks the server for the list only while it is empty (an expired one it begins again).
			if (!questMgr.questList.Exists(quest => quest.isExpired))
				questMgr.setList(null);
			questMgr.reqQuestList(updateContents);
		}

		private void updateContents()
		{
			base.uiUpdate();

			List<QuestInfo> quests = Singleton<Account>.instance.questMgr.getListByType(QuestType.TownQuest);
			quests.Sort((lhs, rhs) => rhs.isRewardable.CompareTo(lhs.isRewardable));
			guiLinker.questGrid.removeAllItem();
			for (int i = 0; i < quests.Count; i++)
			{
				guiLinker.questGrid.addItem(false).GetComponent<QuestItem>().setData(quests[i]);
			}
			guiLinker.emptyLabel.SetActive(0 == quests.Count);
			guiLinker.questGrid.reposition();
			guiLinker.scrollView.ResetPosition();
		}
	}
}
