using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// One hit step of a skill; its buffs are found by label in the constructor, so BuffTable must
	/// be loaded first.
	/// </summary>
	public class SkillStepTemplate : BaseDataTemplate<Schemas.skill_step_t>
	{
		List<BuffTemplate> _casterBuffs = new List<BuffTemplate>(3);
		List<BuffTemplate> _casteeBuffs = new List<BuffTemplate>(4);

		public SkillStepTemplate(Schemas.skill_step_t entry) : base(entry)
		{
			DataTableUtil.initEffect(entry.caster_effect_code_1, _casterBuffs, null);
			DataTableUtil.initEffect(entry.caster_effect_code_2, _casterBuffs, null);
			DataTableUtil.initEffect(entry.caster_effect_code_3, _casterBuffs, null);
			DataTableUtil.initEffect(entry.castee_effect_code_1, _casteeBuffs, null);
			DataTableUtil.initEffect(entry.castee_effect_code_2, _casteeBuffs, null);
			DataTableUtil.initEffect(entry.castee_effect_code_3, _casteeBuffs, null);
			DataTableUtil.initEffect(entry.castee_effect_code_4, _casteeBuffs, null);
		}

		public DataCode.Value skillStepCode { get { return (DataCode.Value)entry.skill_step_code; } }
		public List<BuffTemplate> casterBuffs { get { return _casterBuffs; } }
		public List<BuffTemplate> casteeBuffs { get { return _casteeBuffs; } }
	}
}
