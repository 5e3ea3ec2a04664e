using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// A quest's progress as the server keeps it.
	/// </summary>
	[Serializable]
	public class QuestData
	{
		public uint questCode;
		public byte questType;
		public uint count;
		public bool isAccepted;
		public bool isCleared;
		public DateTime endTime {
			get { return endTimeUTC.ToLocalTime(); }
			set { endTimeUTC = value.ToUniversalTime(); }
		}
		public DateTime endTimeUTC = DateTime.MaxValue;

		/// <summary>
		/// Joins the progress with its quest template; null when the quest has no template.
		/// </summary>
		public QuestInfo getInfo()
		{
			QuestTemplate template = BaseDataTable<QuestTable, QuestTemplate, DataCode.Value>.instance.getTemplate((DataCode.Value)questCode);
			if (null == template) {
				return null;
			}
			return new QuestInfo(template.entry, questType, count, isAccepted, isCleared, endTime);
		}
	}
}
