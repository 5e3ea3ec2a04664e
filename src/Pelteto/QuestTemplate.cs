/*
 * Wraps a quest row: its code is exposed as DataCode.Value, and its target type and value are
 * passed through unchanged.
 */
namespace Pelteto
{
	public class QuestTemplate : BaseDataTemplate<Schemas.quest_t>
	{
		public QuestTemplate(Schemas.quest_t entry) : base(entry)
		{
		}

		public DataCode.Value questCode { get { return (DataCode.Value)entry.quest_code; } }
		public short targetType { get { return entry.target_type; } }
		public uint target_value { get { return entry.target_value; } }
	}
}
