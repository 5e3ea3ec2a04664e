/*
 * Gives a typed view over one buff row, plus lists derived from its three effect codes. The
 * constructor derives only the group code. initialize must run afterwards, once the buff and
 * effect script tables exist. It fills the effect lists, the level rate, the act buff and act
 * skill sets, and the expedition and mez flags. Most properties cast raw row fields to enum values
 * without checking their range.
 */
using System;
using System.Collections.Generic;

namespace Pelteto
{
	public class BuffTemplate : BaseDataTemplate<Schemas.buff_t>
		{
		/// <summary>
		/// Receives only non-buff codes whose part before '/' exists in the effect script table.
		/// _effectScriptElementTypes gets an entry for every non-empty effect code, so the two
		/// lists can differ in length.
		/// </summary>
		List<string> _effectScriptCodes = new List<string>(3);
		List<ElementType> _effectScriptElementTypes = new List<ElementType>(3);
		List<BuffTemplate> _buffs = new List<BuffTemplate>(1);
		/// <summary>
		/// Stays null until initialize finds a non-empty act_buffs. It holds the raw '/'-separated
		/// parts of that field.
		/// </summary>
		HashSet<string> _actBuffs;
		List<int> _actBuffGroupCodes;

		public	BuffTemplate(Schemas.buff_t entry) : base(entry)
			{
			// Computed once from the code in the constructor; unlike the effect data, it does not
			// wait for initialize.
			buffGroupCode= BuffCode.getBuffGroup(buffCode);
			}
		public	DataCode.Value 		buffCode			{	get { return (DataCode.Value)entry.code;	}
			}
		public	string label
			{	get	{ return entry.label;	}
			}
		public	int buffGroupCode{ get; private set;}

		public BuffCategory.Value 		buffCategory		{	get { return (BuffCategory.Value)entry.category;	}
			}
		public BuffType.Value 			buffType			{	get { return (BuffType.Value)entry.type;	}
			}
		public BuffActType.Value		buffActType			{	get { return (BuffActType.Value)entry.act_type;	}
			}
		public BuffActTarget.Value		buffActTarget		{	get { return (BuffActTarget.Value)entry.act_target;	}
			}
		public BuffActTargetType.Value	buffActTargetType	{	get { return (BuffActTargetType.Value)entry.act_target_type;	}
			}
		public EffectApplyType.Value effectApplyType		{ get { return (EffectApplyType.Value)entry.effect_apply_type; }
			}
		public BuffLevelRate	buffLevelRate{ get; private set; }
		public	bool	isActive			{	get	{ return buffType == BuffType.Value.Active;	}
			}
		public	bool	isPassive			{	get	{ return buffType == BuffType.Value.Passive;	}
			}
		public	bool	isExpedition			{	get;	private set;	}
		public	bool	isMezBuff			{	get;	private set;	}
		public	bool	isDebuff			{	get	{ return buffCategory == BuffCategory.Value.Debuff;	}	}
		public	bool	isBuffUnreleasable			{	get	{ return buffCategory == BuffCategory.Value.BuffUnreleasable;	}	}
		/// <summary>
		/// True only for group codes 20000 and 20001.
		/// </summary>
		public	bool	isRaidEvent			{	get	{ return buffGroupCode == 20000 ||  buffGroupCode == 20001 ;}	}
		public BuffOverlapType.Value overlapType {	get { return (BuffOverlapType.Value)entry.overlap_type; }	}
		public	List<string>	effectScriptCodes	{	get { return _effectScriptCodes; }	}
		public	List<ElementType>	effectScriptElementTypes	{	get { return _effectScriptElementTypes; }	}
		public	List<BuffTemplate>	buffs{	get { return _buffs; }
			}
		/// <summary>
		/// Built on the first read by converting each act buff string with Convert.ToInt32, which
		/// throws on non-numeric text. The result is cached afterwards. It stays null if act_buffs
		/// was empty or initialize has not run. Order follows the set's enumeration, and duplicates
		/// were already dropped, so "10/20/10" yields two codes.
		/// </summary>
		public	List<int> actBuffGroupCodes	{	get {
			if (_actBuffGroupCodes == null && _actBuffs != null)
				{
				_actBuffGroupCodes = new List<int>(_actBuffs.Count);
				foreach (string buffLavel in _actBuffs)
					{
					int buffGroupCode = Convert.ToInt32(buffLavel);
					_actBuffGroupCodes.Add(buffGroupCode);
					}
				}
			return _actBuffGroupCodes;
			}
		}
        public PortraitFxType partraitFxType {	get { return (PortraitFxType)entry.fx_portarit; } }

		/// <summary>
		/// Null when act_skills is empty.
		/// </summary>
		public	List<DataCode.Value> actSkillGroupCodes	{	get;	private set;	}

		/// <summary>
		/// The three initEffect calls share the same lists, so resolved effects keep the order
		/// effect_code_1, 2, 3.
		/// </summary>
		public void initialize()
			{
			DataTableUtil.initEffect(entry.effect_code_1, _buffs, _effectScriptCodes, _effectScriptElementTypes);
			DataTableUtil.initEffect(entry.effect_code_2, _buffs, _effectScriptCodes, _effectScriptElementTypes);
			DataTableUtil.initEffect(entry.effect_code_3, _buffs, _effectScriptCodes, _effectScriptElementTypes);

			// Created here rather than in the constructor, so getActRate dereferences a null
			// buffLevelRate until initialize has run.
			buffLevelRate		= new BuffLevelRate(this);

			if (!string.IsNullOrEmpty(entry.act_buffs))
				{
				// For example, "101/102" becomes the set {"101", "102"}.
				string[]	actBuffs	= entry.act_buffs.Split('/');

				_actBuffs	= new HashSet<string>(actBuffs);
				}
			if (!string.IsNullOrEmpty(entry.act_skills))
				{
				string[]	skillCodes	= entry.act_skills.Split('/');
				actSkillGroupCodes	= new List<DataCode.Value>(skillCodes.Length);
				for (int i = 0, imax = skillCodes.Length; i < imax; i++)
					{
					// Convert.ToInt32 throws FormatException on any non-numeric part, including
					// the empty part left by a trailing '/'.
					int	value				= System.Convert.ToInt32(skillCodes[i]);
					actSkillGroupCodes.Add((DataCode.Value)value);
					}
				}
			checkInvariant();

			// Looks each listed script up again. Within one script, expedition takes precedence
			// over mez, but different scripts can set both flags. Once a flag is set it is never
			// cleared.
			for (int i = 0,imax=_effectScriptCodes.Count ; i <imax;  i++)
			{
				string effectScriptCode = _effectScriptCodes[i];
				var template = EffectScriptTable.instance.getTemplate(effectScriptCode);

				if (template != null)
				{
					if (template.isExpedition)
					{
						isExpedition = true;
					}
					else if (template.isMezEffect)
					{
						isMezBuff = true;
					}
				}
			}					
			}
		// Object Interface
		public float getActRate(int skillLevel)
			{
			// Grows linearly from act_rate at level 1. For example, act_rate 10 and actLevelRate 2
			// at level 4 give 10 + 2 × 3 = 16.
			return entry.act_rate + (buffLevelRate.actLevelRate * (skillLevel - 1)) ;
			}
		/// <summary>
		/// A target type of None accepts every role. Otherwise only the role matching the target
		/// type passes, and roles not listed return false.
		/// </summary>
		public	bool	canActTo(RoleType.Value roleType)
			{
			if (buffActTargetType == BuffActTargetType.Value.None)
			   return true;

			switch(roleType)
				{
				case RoleType.Value.tanker:
					return buffActTargetType == BuffActTargetType.Value.Tanker;
				case RoleType.Value.dealer:
					return buffActTargetType == BuffActTargetType.Value.Dealder;
				case RoleType.Value.supporter:
					return buffActTargetType == BuffActTargetType.Value.Healder;
				default:
					return false;
				}
			}
		/// <summary>
		/// Uses the same rule for jobs: None accepts all, otherwise only the exact one of the seven
		/// listed jobs passes.
		/// </summary>
		public	bool	canActTo(JobType.Value jobType)
			{
			if (buffActTargetType == BuffActTargetType.Value.None)
			   return true;

			switch(jobType)
				{
				case JobType.Value.Swordsman:
					return buffActTargetType == BuffActTargetType.Value.Swordsman;
				case JobType.Value.Mercenary:
					return buffActTargetType == BuffActTargetType.Value.Mercenary;
				case JobType.Value.Magician:
					return buffActTargetType == BuffActTargetType.Value.Magician;
				case JobType.Value.Priest:
					return buffActTargetType == BuffActTargetType.Value.Priest;
				case JobType.Value.Archer:
					return buffActTargetType == BuffActTargetType.Value.Archer;
				case JobType.Value.Fighter:
					return buffActTargetType == BuffActTargetType.Value.Fighter;
				case JobType.Value.Bard:
					return buffActTargetType == BuffActTargetType.Value.Bard;
				default:
					return false;
				}
			}

		/// <summary>
		/// Matches the raw act_buffs strings exactly. Returns false before initialize or when
		/// act_buffs was empty.
		/// </summary>
		public bool	hasActBuff(string buffLabel)
			{
			if (_actBuffs == null)
				{
				return	false;
				}
			return _actBuffs.Contains(buffLabel);
			}
		public	bool	canActToBoss()
			{
			return buffActTargetType == BuffActTargetType.Value.Boss;
			}
		void checkInvariant()
			{
			}
		}
}
