using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class QuestTable : DataTableByDataCode<QuestTable, QuestTemplate>
	{
		public QuestTable(Schemas.quest_table table) : base(table.quest_template.Length)
		{
			for (int i = 0; i < table.quest_template.Length; ++i)
			{
				Schemas.quest_t entry = table.quest_template[i];
				add(entry.quest_code, new QuestTemplate(entry));
			}
		}

		/// <summary>
		/// Invalid when the code has no row.
		/// </summary>
		public QuestType getQuestType(DataCode.Value questCode)
		{
			QuestTemplate template = getTemplate(questCode);
			if (template == null)
			{
				return QuestType.Invalid;
			}
			return (QuestType)template.entry.quest_type;
		}

		/// <summary>
		/// The first quest of the job change type, or null.
		/// </summary>
		public QuestTemplate getJobChangeQuest(QuestType questType)
		{
			foreach (QuestTemplate template in _map.Values)
			{
				if ((QuestType)template.entry.quest_type == questType)
				{
					return template;
				}
			}
			return null;
		}
	}
}
