/*
 * Builds a character's base combat numbers from a player or NPC template: the seven inherited
 * abilities, per-level rates for abilities, HP, CP, attack and defense, and assorted rate values.
 * The template constructors fill everything from the template entry, and copyFromBaseStats
 * duplicates another instance field by field. reset zeroes the ability and combat values.
 * setScrollEffectedMagicAp stores a count and ratio that the two scroll getters later use to scale
 * magic attack.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Pelteto
{
	// 캐릭터 베이스 파라메터 저장 용 데이터란, 캐릭터가 레벨업 이외에 올릴 수 있는 파라메터를 기본적으로 말하고 장비 가산 등은 포함하지 않는다.
	// 즉, 코스튬 능력치 포함해서 계산하기로 함.
	[System.Serializable]
	public class BaseStats : Abilities
	{
		public ObscuredFloat criticalResistRate;
		public ObscuredFloat mezResistRate;
		public ObscuredFloat hitResistRate;
		public ObscuredFloat rareDropRate;
		public ObscuredFloat knockbackResistRate;
		public ObscuredFloat knockdownResistRate;

		public ObscuredFloat blockRate;
		public ObscuredFloat blockAbsorbRate;

		public ObscuredFloat dodgeRate;
		public ObscuredFloat criticalRate;
		public ObscuredFloat blowRate;

		public ObscuredInt maxHp;
		public ObscuredInt maxCp;

		public ObscuredInt physicalAp;
		public ObscuredFloat physicalApLevelRate;

		public ObscuredInt magicAp;
		public ObscuredFloat magicApLevelRate;
		public ObscuredInt physicalCriticalAp;
		public ObscuredInt magicCriticalAp;

		public ObscuredInt defense;
		public ObscuredFloat defenseLevelRate;

		public ObscuredFloat hpLevelRate;
		public ObscuredFloat cpLevelRate;
		/// <summary>
		/// Created by the initializer so the constructors and copyFromBaseStats can write into it;
		/// copying fills this object rather than sharing the other instance's one.
		/// </summary>
		public AbilityRates abilityRatesByLevel = new AbilityRates();

		/// <summary>
		/// Leaves every value at its default of zero, with abilityRatesByLevel already created by
		/// its initializer.
		/// </summary>
		public BaseStats() { }

		/// <summary>
		/// Copies the player template entry into each stat with explicit casts; physicalCriticalAp
		/// and magicCriticalAp are not set here and stay zero.
		/// </summary>
		public BaseStats( PlayerTemplate playerTemplate )
		{
			this[ Ability.strength ] = ( float )playerTemplate.entry.strength;
			this[ Ability.dexterity ] = ( float )playerTemplate.entry.dexterity;
			this[ Ability.condition ] = ( float )playerTemplate.entry.condition;
			this[ Ability.intelligence ] = ( float )playerTemplate.entry.intelligence;
			this[ Ability.wisdom ] = ( float )playerTemplate.entry.wisdom;
			this[ Ability.charisma ] = ( float )playerTemplate.entry.charisma;
			this[ Ability.lucky ] = ( float )playerTemplate.entry.lucky;

			maxHp = ( int )playerTemplate.entry.hp_base;
			maxCp = ( int )playerTemplate.entry.cp_base;

			physicalAp = ( int )playerTemplate.entry.attack;
			physicalApLevelRate = ( float )playerTemplate.entry.attack_rate;

			magicAp = ( int )playerTemplate.entry.attack;
			magicApLevelRate = ( float )playerTemplate.entry.attack_rate;

			defense = ( int )playerTemplate.entry.defense;
			defenseLevelRate = ( float )playerTemplate.entry.defense_rate;

			blockRate = ( float )playerTemplate.entry.block_rate;
			blockAbsorbRate = ( float )playerTemplate.entry.block_absorb_rate;
			dodgeRate = ( float )playerTemplate.entry.dodge_rate;
			criticalRate = ( float )playerTemplate.entry.critical_rate;
			blowRate = ( float )playerTemplate.entry.blow_rate;

			criticalResistRate = ( float )playerTemplate.entry.critical_resist_rate;
			mezResistRate = ( float )playerTemplate.entry.mez_resist_rate;
			rareDropRate = 0.0f;

			// A player template carries no size, so the hit, knockback and knockdown resist rates
			// start at zero, unlike in the NPC constructor.
			hitResistRate = 0.0f;
			knockbackResistRate = 0.0f;
			knockdownResistRate = 0.0f;

			abilityRatesByLevel[ Ability.strength ] = ( float )playerTemplate.entry.strength_rate;
			abilityRatesByLevel[ Ability.dexterity ] = ( float )playerTemplate.entry.dexterity_rate;
			abilityRatesByLevel[ Ability.condition ] = ( float )playerTemplate.entry.condition_rate;
			abilityRatesByLevel[ Ability.intelligence ] = ( float )playerTemplate.entry.intelligence_rate;
			abilityRatesByLevel[ Ability.wisdom ] = ( float )playerTemplate.entry.wisdom_rate;
			abilityRatesByLevel[ Ability.charisma ] = ( float )playerTemplate.entry.charisma_rate;
			abilityRatesByLevel[ Ability.lucky ] = ( float )playerTemplate.entry.lucky_rate;

			hpLevelRate = ( float )playerTemplate.entry.hp_rate;
			cpLevelRate = ( float )playerTemplate.entry.cp_rate;
		}

		/// <summary>
		/// Same layout as the player constructor, but HP and CP are read from the entry's hp and cp
		/// fields rather than hp_base and cp_base.
		/// </summary>
		public BaseStats( NpcTemplate npcTemplate )
		{
			this[ Ability.strength ] = ( float )npcTemplate.entry.strength;
			this[ Ability.dexterity ] = ( float )npcTemplate.entry.dexterity;
			this[ Ability.condition ] = ( float )npcTemplate.entry.condition;
			this[ Ability.intelligence ] = ( float )npcTemplate.entry.intelligence;
			this[ Ability.wisdom ] = ( float )npcTemplate.entry.wisdom;
			this[ Ability.charisma ] = ( float )npcTemplate.entry.charisma;
			this[ Ability.lucky ] = ( float )npcTemplate.entry.lucky;

			maxHp = ( int )npcTemplate.entry.hp;
			maxCp = ( int )npcTemplate.entry.cp;

			physicalAp = ( int )npcTemplate.entry.attack;
			physicalApLevelRate = ( float )npcTemplate.entry.attack_rate;

			magicAp = ( int )npcTemplate.entry.attack;
			magicApLevelRate = ( float )npcTemplate.entry.attack_rate;

			defense = ( int )npcTemplate.entry.defense;
			defenseLevelRate = ( float )npcTemplate.entry.defense_rate;

			blockRate = ( float )npcTemplate.entry.block_rate;
			blockAbsorbRate = ( float )npcTemplate.entry.block_absorb_rate;
			dodgeRate = ( float )npcTemplate.entry.dodge_rate;
			criticalRate = ( float )npcTemplate.entry.critical_rate;
			blowRate = ( float )npcTemplate.entry.blow_rate;

			criticalResistRate = ( float )npcTemplate.entry.critical_resist_rate;
			mezResistRate = ( float )npcTemplate.entry.mez_resist_rate;
			rareDropRate = 0.0f;

			// These three resist rates are looked up from the NPC's size through NpcSize instead
			// of being read from the template entry.
			hitResistRate = ( float )NpcSize.getHitResistRate( npcTemplate.npcSize );
			knockbackResistRate = ( float )NpcSize.getKnockbackResistRate( npcTemplate.npcSize );
			knockdownResistRate = ( float )NpcSize.getKnockdownResistRate( npcTemplate.npcSize );

			abilityRatesByLevel[ Ability.strength ] = ( float )npcTemplate.entry.strength_rate;
			abilityRatesByLevel[ Ability.dexterity ] = ( float )npcTemplate.entry.dexterity_rate;
			abilityRatesByLevel[ Ability.condition ] = ( float )npcTemplate.entry.condition_rate;
			abilityRatesByLevel[ Ability.intelligence ] = ( float )npcTemplate.entry.intelligence_rate;
			abilityRatesByLevel[ Ability.wisdom ] = ( float )npcTemplate.entry.wisdom_rate;
			abilityRatesByLevel[ Ability.charisma ] = ( float )npcTemplate.entry.charisma_rate;
			abilityRatesByLevel[ Ability.lucky ] = ( float )npcTemplate.entry.lucky_rate;

			hpLevelRate = ( float )npcTemplate.entry.hp_rate;
			cpLevelRate = ( float )npcTemplate.entry.cp_rate;
		}

		/// <summary>
		/// Overwrites this instance with other's values, starting with the seven abilities through
		/// the base class; a null other throws NullReferenceException at that first call.
		/// </summary>
		public void copyFromBaseStats( BaseStats other )
		{
			copyFromAbilities( other );
			physicalAp = other.physicalAp;
			physicalApLevelRate = other.physicalApLevelRate;
			physicalCriticalAp = other.physicalCriticalAp;
			magicAp = other.magicAp;
			magicApLevelRate = other.magicApLevelRate;
			magicCriticalAp = other.magicCriticalAp;
			defense = other.defense;
			defenseLevelRate = other.defenseLevelRate;
			criticalRate = other.criticalRate;
			blowRate = other.blowRate;
			blockRate = other.blockRate;
			blockAbsorbRate = other.blockAbsorbRate;
			dodgeRate = other.dodgeRate;
			criticalResistRate = other.criticalResistRate;
			mezResistRate = other.mezResistRate;
			rareDropRate = other.rareDropRate;
			hitResistRate = other.hitResistRate;
			knockbackResistRate = other.knockbackResistRate;
			knockdownResistRate = other.knockdownResistRate;
			maxHp = other.maxHp;
			maxCp = other.maxCp;
			// Copies the values into the existing rates object, so the two BaseStats never end up
			// sharing one AbilityRates.
			abilityRatesByLevel.copyFromAbilityRates( other.abilityRatesByLevel );
			hpLevelRate = other.hpLevelRate;
			cpLevelRate = other.cpLevelRate;
		}

		/// <summary>
		/// base.reset zeroes the seven abilities first, and then the attack, defense and rate
		/// fields below are cleared.
		/// </summary>
		public override void reset()
		{
			base.reset();

			physicalAp = 0;
			physicalCriticalAp = 0;
			magicAp = 0;
			magicCriticalAp = 0;
			defense = 0;
			criticalRate = 0.0f;
			blowRate = 0.0f;
			blockRate = 0.0f;
			blockAbsorbRate = 0.0f;
			dodgeRate = 0.0f;
			criticalResistRate = 0.0f;
			mezResistRate = 0.0f;
			rareDropRate = 0.0f;
			hitResistRate = 0.0f;
			knockbackResistRate = 0.0f;
			knockdownResistRate = 0.0f;
		}

		/// <summary>
		/// These are set by setScrollEffectedMagicAp and read only by the two scroll getters; no
		/// other method here touches them.
		/// </summary>
		private ObscuredInt scrollCount;
		private ObscuredFloat scrollRatio;

		public void setScrollEffectedMagicAp( int count, float ratio )
		{
			scrollCount = count;
			scrollRatio = ratio;
		}

		/// <summary>
		/// Scales magicAp by one plus count times ratio, then converts the result through
		/// Stats.toInteger. For example, magicAp 100 with count 2 and ratio 0.1 gives 100 × 1.2 =
		/// 120. If count or ratio is zero, the factor is 1 and magicAp alone reaches
		/// Stats.toInteger.
		/// </summary>
		public int getScrollEffectedMagicAp()
		{
			// The explicit casts pull plain int and float values out of the obscured fields, so
			// the arithmetic runs on ordinary numbers.
			return Stats.toInteger( (int)magicAp * ( 1.0f + (int)scrollCount * (float)scrollRatio ) );
		}

		/// <summary>
		/// Applies the same scroll factor to magicCriticalAp; for example, count 3 and ratio 0.05
		/// multiply it by 1.15.
		/// </summary>
		public int getScrollEffectedMagicCriticalAp()
		{
			return Stats.toInteger( (int)magicCriticalAp * ( 1.0f + (int)scrollCount * (float)scrollRatio ) );
		}
	}
}
