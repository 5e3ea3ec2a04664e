/*
 * Holds the live stats of one fighting character. initialize rebuilds everything from base stats:
 * level growth first, then a single sum of equipment, supporter and achievement bonuses kept in
 * _increasedStats, then starting hp and full cp. Buffs are later added and taken away through
 * addStats with a sign. Every change to hp, cp or their maximums ends in a clamp, so the current
 * values stay between 0 and the maximum.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Pelteto
{
    /// <summary>
    /// Stats of one character in play: base stats with level, plus equipment, supporter and
    /// achievement bonuses, plus passive buffs; and the current hp and cp.
    /// </summary>
    [System.Serializable]
    public class AvatarStats : BaseStats
    {
        public ObscuredFloat currentHp;
        public ObscuredFloat currentCp;
        public float cooldownTimeRate;

        BaseStats _increasedStats = new BaseStats();
        /// <summary>
        /// Buffs applied since the last initialize; only these can be taken away again.
        /// </summary>
        List<EffectStats> _buffStats = new List<EffectStats>();

        public void initialize(int level, BaseStats baseStatsWithLevel, List<EquipmentItem> equips, float hpRatio, int supporterBonus, BaseStats achievementBonus)
        {
            copyFromBaseStats(baseStatsWithLevel);
            // 레벨 1을 넘는 레벨마다 각 성장률만큼 더한다.
            int growth = level > 1 ? level - 1 : 0;
            // The first seven Ability values are the abilities grown here. For level 10 with
            // strength 20 and a strength growth rate of 2, growth is 9 and strength becomes 38; a
            // level of 1 or below adds nothing.
            for (int i = 0; i < 7; ++i)
            {
                this[(Ability)i] = this[(Ability)i] + abilityRatesByLevel[(Ability)i] * growth;
            }
            maxHp = Stats.toInteger(maxHp + hpLevelRate * growth);
            maxCp = Stats.toInteger(maxCp + cpLevelRate * growth);
            physicalAp = Stats.toInteger(physicalAp + physicalApLevelRate * growth);
            magicAp = Stats.toInteger(magicAp + magicApLevelRate * growth);
            defense = Stats.toInteger(defense + defenseLevelRate * growth);
            // The bonus sum is rebuilt from zero on every call, and maxHp and maxCp are zeroed as
            // well before equipment, supporter and achievement bonuses go in.
            _increasedStats.reset();
            _increasedStats.maxHp = 0;
            _increasedStats.maxCp = 0;
            cooldownTimeRate = 0f;
            // The stats were just recopied from base, so earlier buffs are forgotten rather than
            // subtracted; unapplyStatsByBuff for one of them then finds nothing to remove and
            // returns.
            _buffStats.Clear();

            if (equips != null)
            {
                for (int i = 0, count = equips.Count; i < count; ++i)
                {
                    EquipmentItem equip = equips[i];
                    if (equip == null)
                    {
                        continue;
                    }
                    // A main or sub weapon adds the same attack point to both physical and magic
                    // attack; every other item adds defense instead. Null slots are skipped.
                    if (equip.itemTemplate.isMainWeapon || equip.itemTemplate.isSubWeapon)
                    {
                        int ap = equip.itemTemplate.getAttackPoint(equip.enchant, equip.level, equip.grade);
                        _increasedStats.physicalAp += ap;
                        _increasedStats.magicAp += ap;
                    }
                    else
                    {
                        _increasedStats.defense += equip.itemTemplate.getDefensePoint(equip.enchant, equip.level, equip.grade);
                    }
                }
            }
            // 대표 서포터 보너스는 모든 능력치에 더해진다.
            for (int i = 0; i < 7; ++i)
            {
                _increasedStats[(Ability)i] = _increasedStats[(Ability)i] + supporterBonus;
            }
            if (achievementBonus != null)
            {
                // apply merges the achievement bonus, and maxHp and maxCp are added on their own
                // just after it.
                _increasedStats.apply(achievementBonus);
                _increasedStats.maxHp += achievementBonus.maxHp;
                _increasedStats.maxCp += achievementBonus.maxCp;
            }
            addStats(_increasedStats, 1);

            // A ratio of 0 means full hp.
            currentHp = hpRatio > 0f ? maxHp * hpRatio : (float)maxHp;
            // Hp above is maxHp times hpRatio, for example 400 of 1000 at 0.4, and full for any
            // ratio of 0 or below; cp always starts full, truncated to a whole number.
            currentCp = (float)(int)maxCp;
        }

        public BaseStats increasedStats()
        {
            return _increasedStats;
        }

        public void copyFromAvatarStats(AvatarStats other)
        {
            copyFromBaseStats(other);
            // The buff list is not copied, so buffs already counted in other's totals cannot be
            // unapplied from this copy.
            _increasedStats.copyFromBaseStats(other._increasedStats);
            cooldownTimeRate = other.cooldownTimeRate;
            currentHp = other.currentHp;
            currentCp = other.currentCp;
        }

        public void applyStatsByBuff(EffectStats effectStats)
        {
            // The same EffectStats may be added more than once; each unapply then takes back one
            // of them.
            _buffStats.Add(effectStats);
            addStats(effectStats.deltaStats, 1);
            cooldownTimeRate += effectStats.cooldownTimeRate;
            // Clamping after the change keeps hp and cp within the new, possibly lower maximums;
            // raising maxHp from 1000 to 1200 leaves current hp where it was.
            clampHpCp();
        }

        public void unapplyStatsByBuff(EffectStats effectStats)
        {
            // Removing a buff that was never applied, or that was already removed, changes
            // nothing.
            if (!_buffStats.Remove(effectStats))
            {
                return;
            }
            addStats(effectStats.deltaStats, -1);
            cooldownTimeRate -= effectStats.cooldownTimeRate;
            clampHpCp();
        }

        public void setCurrentHpCp(int hp, int cp)
        {
            currentHp = hp;
            currentCp = cp;
            clampHpCp();
        }

        /// <summary>
        /// Adds hp and cp within 0 and the maximums.
        /// </summary>
        public void addHpCp(int hp, int cp)
        {
            currentHp = currentHp + hp;
            currentCp = currentCp + cp;
            clampHpCp();
        }

        public float hpRate
        {
            // For 250 of 1000 hp this gives 0.25; a maximum of 0 or less gives 0 rather than
            // dividing.
            get { return maxHp > 0 ? currentHp / maxHp : 0f; }
        }

        void clampHpCp()
        {
            currentHp = UnityEngine.Mathf.Clamp(currentHp, 0f, maxHp);
            currentCp = UnityEngine.Mathf.Clamp(currentCp, 0f, maxCp);
        }

        void addStats(BaseStats other, int sign)
        {
            // sign is 1 to add and -1 to take away, so the same deltas cancel exactly; fields not
            // listed here, such as the level rates and cooldownTimeRate, are left alone.
            for (int i = 0; i < 7; ++i)
            {
                this[(Ability)i] = this[(Ability)i] + other[(Ability)i] * sign;
            }
            maxHp += other.maxHp * sign;
            maxCp += other.maxCp * sign;
            physicalAp += other.physicalAp * sign;
            physicalCriticalAp += other.physicalCriticalAp * sign;
            magicAp += other.magicAp * sign;
            magicCriticalAp += other.magicCriticalAp * sign;
            defense += other.defense * sign;
            criticalRate += other.criticalRate * sign;
            blowRate += other.blowRate * sign;
            blockRate += other.blockRate * sign;
            blockAbsorbRate += other.blockAbsorbRate * sign;
            dodgeRate += other.dodgeRate * sign;
            criticalResistRate += other.criticalResistRate * sign;
            mezResistRate += other.mezResistRate * sign;
            rareDropRate += other.rareDropRate * sign;
        }
    }
}
