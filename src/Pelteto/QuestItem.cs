using System;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// One town quest row of the quest popup: its name and its progress.
	/// </summary>
	public class QuestItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel nameLabel;
		[SerializeField]
		private UILabel countLabel;

		public void setData(QuestInfo quest)
		{
			nameLabel.text = L10n.getDataCodeName(quest.questCode);
			countLabel.text = string.Format("{0}/{1}", Math.Min(quest.currentCount, quest.target_value), quest.target_value);
		}
	}
}
