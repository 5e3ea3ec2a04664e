/*
 * Holds one bundle of bonus stats that can be added onto or removed from another bundle:
 * abilities, ability rates, HP and CP amounts and rates, attack, defense, damage rates, combat
 * rates and speeds. A running total is kept by calling apply for each source and unapply with the
 * same source to take it back off. copyFromExtraStats and reset overwrite values in place without
 * replacing the nested Abilities, AbilityRates or array objects.
 */
namespace Pelteto
{
	// 장비 기타 추가 장착으로 올라가는 파라메터를 저장하는 기본 구조를 정의.
	// 캐릭터 베이스 파라메터 + 장비 추가 파라메터(엑스트라 스테이터스) = 최종 파라메터
	// 엑스트라 스테이터스 = 능력치 + 그 외 수치들로 구성, 각 장비마다 동일 구조이며 클래스를 공유하여 사용 가능하다.
	[System.Serializable]
	public class ExtraStats
	{
		public Abilities abilities = new Abilities();
		public AbilityRates abilityRates = new AbilityRates();
		/// <summary>
		/// Flat HP and CP amounts sit beside the separate rate fields below; apply and unapply
		/// treat both kinds as plain sums.
		/// </summary>
		public int maxHp;
		public int maxCp;
		public float maxHpRate;
		public float maxCpRate;
		public float physicalDamageRate;
		public float magicDamageRate;

		// 수호석 같은 추가 공격 데미지를 넣을 때 사용.
		public float[] bonusMagicDamageRates = new float[ 7 ];

		public int physicalAp;
		public int physicalCriticalAp;
		public int magicAp;
		public int magicCriticalAp;
		public float physicalApRate;
		public float physicalCriticalApRate;
		public float magicApRate;
		public float magicCriticalApRate;

		public int defense;
		public float defenseRate;

		public float criticalRate;
		public float blowRate;
		public float blockRate;
		public float blockAbsorbRate;
		public float dodgeRate;
		public float criticalResistRate;
		public float mezResistRate;
		public float rareDropRate;

		public float moveSpeed;
		public float attackSpeed;

		/// <summary>
		/// Calling reset here zeroes every field, including the nested ability objects and all
		/// seven bonus damage slots.
		/// </summary>
		public ExtraStats()
		{
			reset();
		}

		/// <summary>
		/// True when either value is nonzero; for example, defense 0 with defenseRate 0.05 returns
		/// true.
		/// </summary>
		public bool isDefenseChanged
		{
			get
			{
				return defense != 0 || defenseRate != 0.0f;
			}
		}

		/// <summary>
		/// Copies field by field into the existing nested objects and array, so other's
		/// bonusMagicDamageRates needs at least seven entries.
		/// </summary>
		public void copyFromExtraStats( ExtraStats other )
		{
			abilities.copyFromAbilities( other.abilities );
			abilityRates.copyFromAbilityRates( other.abilityRates );
			maxHp = other.maxHp;
			maxCp = other.maxCp;
			maxHpRate = other.maxHpRate;
			maxCpRate = other.maxCpRate;
			physicalDamageRate = other.physicalDamageRate;
			magicDamageRate = other.magicDamageRate;

			for ( int i = 0; i < 7; ++i )
				bonusMagicDamageRates[ i ] = other.bonusMagicDamageRates[ i ];

			physicalAp = other.physicalAp;
			physicalCriticalAp = other.physicalCriticalAp;
			magicAp = other.magicAp;
			magicCriticalAp = other.magicCriticalAp;
			physicalApRate = other.physicalApRate;
			physicalCriticalApRate = other.physicalCriticalApRate;
			magicApRate = other.magicApRate;
			magicCriticalApRate = other.magicCriticalApRate;
			defense = other.defense;
			defenseRate = other.defenseRate;
			criticalRate = other.criticalRate;
			blowRate = other.blowRate;
			blockRate = other.blockRate;
			blockAbsorbRate = other.blockAbsorbRate;
			dodgeRate = other.dodgeRate;
			criticalResistRate = other.criticalResistRate;
			mezResistRate = other.mezResistRate;
			moveSpeed = other.moveSpeed;
			attackSpeed = other.attackSpeed;
		}

		/// <summary>
		/// Sets every field back to zero, calling into the nested abilities and ability rates as
		/// well.
		/// </summary>
		public void reset()
		{
			abilities.reset();
			abilityRates.reset();
			maxHp = 0;
			maxCp = 0;
			maxHpRate = 0.0f;
			maxCpRate = 0.0f;
			physicalDamageRate = 0.0f;
			magicDamageRate = 0.0f;

			for ( int i = 0; i < 7; ++i )
				bonusMagicDamageRates[ i ] = 0.0f;

			physicalAp = 0;
			physicalCriticalAp = 0;
			magicAp = 0;
			magicCriticalAp = 0;
			physicalApRate = 0.0f;
			physicalCriticalApRate = 0.0f;
			magicApRate = 0.0f;
			magicCriticalApRate = 0.0f;
			defense = 0;
			defenseRate = 0.0f;
			criticalRate = 0.0f;
			blowRate = 0.0f;
			blockRate = 0.0f;
			blockAbsorbRate = 0.0f;
			dodgeRate = 0.0f;
			criticalResistRate = 0.0f;
			mezResistRate = 0.0f;
			rareDropRate = 0.0f;
			moveSpeed = 0.0f;
			attackSpeed = 0.0f;
		}

		/// <summary>
		/// Adds each of other's values to this one with no clamping, so totals can go negative or
		/// grow past any expected range.
		/// </summary>
		public void apply( ExtraStats other )
		{
			abilities.apply( other.abilities );
			abilityRates.apply( other.abilityRates );
			maxHp += other.maxHp;
			maxCp += other.maxCp;
			maxHpRate += other.maxHpRate;
			maxCpRate += other.maxCpRate;
			physicalDamageRate += other.physicalDamageRate;
			magicDamageRate += other.magicDamageRate;

			// Only positive bonus rates are added, so a negative entry in other has no effect. For
			// example, a slot holding 0.1 becomes 0.3 when other has 0.2, but stays 0.1 when other
			// has -0.05.
			for ( int i = 0; i < 7; ++i )
			{
				float rate = other.bonusMagicDamageRates[ i ];

				if ( rate > 0.0f )
					bonusMagicDamageRates[ i ] += rate;
			}

			physicalAp += other.physicalAp;
			physicalCriticalAp += other.physicalCriticalAp;
			magicAp += other.magicAp;
			magicCriticalAp += other.magicCriticalAp;
			physicalApRate += other.physicalApRate;
			physicalCriticalApRate += other.physicalCriticalApRate;
			magicApRate += other.magicApRate;
			magicCriticalApRate += other.magicCriticalApRate;
			defense += other.defense;
			defenseRate += other.defenseRate;
			criticalRate += other.criticalRate;
			blowRate += other.blowRate;
			blockRate += other.blockRate;
			blockAbsorbRate += other.blockAbsorbRate;
			dodgeRate += other.dodgeRate;
			criticalResistRate += other.criticalResistRate;
			mezResistRate += other.mezResistRate;
			rareDropRate += other.rareDropRate;
			moveSpeed += other.moveSpeed;
			attackSpeed += other.attackSpeed;
		}

		/// <summary>
		/// Subtracts what apply added, so applying and then unapplying the same unchanged bundle
		/// returns the earlier totals, apart from float rounding.
		/// </summary>
		public void unapply( ExtraStats other )
		{
			abilities.unapply( other.abilities );
			abilityRates.unapply( other.abilityRates );
			maxHp -= other.maxHp;
			maxCp -= other.maxCp;
			maxHpRate -= other.maxHpRate;
			maxCpRate -= other.maxCpRate;
			physicalDamageRate -= other.physicalDamageRate;
			magicDamageRate -= other.magicDamageRate;

			// Uses the same positive-only test as apply; without it, a negative rate that apply
			// skipped would be taken off here, and the slot would drift after each apply and
			// unapply pair.
			for ( int i = 0; i < 7; ++i )
			{
				float rate = other.bonusMagicDamageRates[ i ];

				if ( rate > 0.0f )
					bonusMagicDamageRates[ i ] -= rate;
			}

			physicalAp -= other.physicalAp;
			physicalCriticalAp -= other.physicalCriticalAp;
			magicAp -= other.magicAp;
			magicCriticalAp -= other.magicCriticalAp;
			physicalApRate -= other.physicalApRate;
			physicalCriticalApRate -= other.physicalCriticalApRate;
			magicApRate -= other.magicApRate;
			magicCriticalApRate -= other.magicCriticalApRate;
			defense -= other.defense;
			defenseRate -= other.defenseRate;
			criticalRate -= other.criticalRate;
			blowRate -= other.blowRate;
			blockRate -= other.blockRate;
			blockAbsorbRate -= other.blockAbsorbRate;
			dodgeRate -= other.dodgeRate;
			criticalResistRate -= other.criticalResistRate;
			mezResistRate -= other.mezResistRate;
			rareDropRate -= other.rareDropRate;
			moveSpeed -= other.moveSpeed;
			attackSpeed -= other.attackSpeed;
		}
	}
}
