using System.Collections.Generic;
using Schemas;

namespace Pelteto
{
	/// <summary>
	/// One relationship row: the npc groups of its npc_count members.
	/// </summary>
	public class RelationshipTemplate : BaseDataTemplate<relationship_t>
	{
		public RelationshipTemplate(relationship_t entry) : base(entry)
		{
			uint[] groups = { entry.npc_group_1, entry.npc_group_2, entry.npc_group_3, entry.npc_group_4, entry.npc_group_5 };
			npcGroups = new List<uint>(groups).GetRange(0, entry.npc_count);
		}

		public DataCode.Value relationshipCode { get { return (DataCode.Value)entry.relationship_code; } }

		public List<uint> npcGroups { get; private set; }
	}
}
