/*
 * Wraps one equipment selection row, exposing its data code, its group id, its equipment type
 * narrowed to a byte, and the atlas and icon names.
 */
namespace Pelteto
{
	public class EquipSelectionTemplate : BaseDataTemplate<Schemas.equip_selection_t>
	{
		public EquipSelectionTemplate(Schemas.equip_selection_t entry) : base(entry)
		{
		}

		public DataCode.Value code { get { return (DataCode.Value)entry.equip_selection_code; } }
		public uint group { get { return entry.group_id; } }
		public byte equiptype { get { return (byte)entry.equip_type; } }
		public string atlasName { get { return entry.atlas_name; } }
		public string iconName { get { return entry.icon_name; } }
	}
}
