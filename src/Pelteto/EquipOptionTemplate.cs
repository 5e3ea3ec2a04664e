namespace Pelteto
{
	/// <summary>
	/// Equipment option; its buff is found by label, so BuffTable must be loaded before this table.
	/// </summary>
	public class EquipOptionTemplate : BaseDataTemplate<Schemas.equip_option_t>
	{
		public EquipOptionTemplate(Schemas.equip_option_t entry) : base(entry)
		{
			if (!string.IsNullOrEmpty(entry.buff_code))
			{
				buff = DataTableUtil.getBuffTemplate(entry.buff_code);
			}
		}

		public BuffTemplate buff { get; private set; }
		public OptionGrade equipOptionGrade { get { return (OptionGrade)entry.equip_option_grade; } }
		public AttackPointType attackPointType { get { return (AttackPointType)entry.attack_point_type; } }
		public float battlepowerMultiplication { get { return entry.battlepower_multiplication; } }

		/// <summary>
		/// Code of the option's buff, or Invalid when the label names no buff.
		/// </summary>
		public DataCode.Value getBuffCode()
		{
			if (buff == null)
			{
				return DataCode.Value.Invalid;
			}
			return buff.buffCode;
		}
	}
}
