/*
 * A serializable wrapper whose quest_list field holds the QuestData entries.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class QuestDataList
	{
		public List<QuestData> quest_list;
	}
}
