/*
 * Wraps one equipment enhancement row. It exposes the row index, a shard base, and a separate gold
 * base for normal, masterpiece, artifact, legend and mythic equipment, all read-only.
 */
namespace Pelteto
{
	public class EquipEnhanceTemplate : BaseDataTemplate<Schemas.equip_enhance_t>
	{
		public EquipEnhanceTemplate(Schemas.equip_enhance_t entry) : base(entry)
		{
		}

		public int index { get { return (int)entry.index; } }
		public float shardBase { get { return entry.shard_base; } }
		public float goldBaseNormal { get { return entry.gold_base_normal; } }
		public float goldBaseMasterPiece { get { return entry.gold_base_masterpiece; } }
		public float goldBaseArtifact { get { return entry.gold_base_artifact; } }
		public float goldBaseLegend { get { return entry.gold_base_legend; } }
		public float goldBaseMythic { get { return entry.gold_base_mythic; } }
	}
}
