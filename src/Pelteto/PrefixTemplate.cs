using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Item prefix; buffs apply normally and exBuffs when the prefix is blessed. Its effects are
	/// resolved in the constructor, so BuffTable and EffectScriptTable must be loaded first.
	/// </summary>
	public class PrefixTemplate : BaseDataTemplate<Schemas.prefix_t>
	{
		List<BuffTemplate> _buffs = new List<BuffTemplate>(3);
		List<BuffTemplate> _exBuffs = new List<BuffTemplate>(3);
		List<string> _effectScripts = new List<string>(3);
		List<string> _exEffectScripts = new List<string>(3);

		public PrefixTemplate(Schemas.prefix_t entry) : base(entry)
		{
			DataTableUtil.initEffect(entry.effect_code_1, _buffs, _effectScripts);
			DataTableUtil.initEffect(entry.effect_code_2, _buffs, _effectScripts);
			DataTableUtil.initEffect(entry.effect_code_3, _buffs, _effectScripts);
			DataTableUtil.initEffect(entry.ex_effect_code_1, _exBuffs, _exEffectScripts);
			DataTableUtil.initEffect(entry.ex_effect_code_2, _exBuffs, _exEffectScripts);
			DataTableUtil.initEffect(entry.ex_effect_code_3, _exBuffs, _exEffectScripts);
		}

		public int grade { get { return entry.grade; } }
		public AttackPointType attackPointType { get { return (AttackPointType)entry.attack_point_type; } }
		public float battlepowerMultiplication { get { return entry.battlepower_multiplication; } }
		public List<BuffTemplate> buffs { get { return _buffs; } }
		public List<BuffTemplate> exBuffs { get { return _exBuffs; } }
		public string atlasName { get { return entry.atlas_name; } }
		public string spriteName { get { return entry.sprite_name; } }
	}
}
