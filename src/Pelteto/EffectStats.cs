/*
 * Adds effects up into stat deltas. addEffect sends each effect type to one accumulator:
 * deltaStats for lasting stat changes, cooldownTimeRate, or the hpDelta and cpDelta amounts. init
 * must come before each batch, because addEffect only ever adds to these values and never resets
 * them.
 */
namespace Pelteto
{
    /// <summary>
    /// Stat changes gathered from buff effect scripts. Percent effects are turned into flat values
    /// against the source stats given to init; rates are fractions (0.1 is 10%).
    /// </summary>
    public class EffectStats
    {
        public BaseStats deltaStats = new BaseStats();
        public float cooldownTimeRate;
        public int hpDelta;
        public int cpDelta;

        BaseStats _source;
        bool _shouldCollectStats = true;

        public bool shouldApplyStats { get; private set; }

        /// <summary>
        /// Clears every total and the flag, and sets the base that percent effects are taken from.
        /// </summary>
        public void init(BaseStats source, bool shouldCollectStats)
        {
            _source = source;
            _shouldCollectStats = shouldCollectStats;
            deltaStats.reset();
            deltaStats.maxHp = 0;
            deltaStats.maxCp = 0;
            cooldownTimeRate = 0f;
            hpDelta = 0;
            cpDelta = 0;
            shouldApplyStats = false;
        }

        /// <summary>
        /// The rate is a fraction, so a base of 200 at rate 0.1 gives 20.
        /// </summary>
        float percentOf(float baseValue, float rate)
        {
            return baseValue * rate;
        }

        /// <summary>
        /// Adds one effect; returns false when the effect type changes no stat.
        /// </summary>
        public virtual bool addEffect(EffectType.Value effectType, float value)
        {
            // With no source, percent effects are taken from deltaStats, that is, from what has
            // been added so far in this batch.
            BaseStats s = _source != null ? _source : deltaStats;
            switch (effectType)
            {
                // For example, a source maxHp of 1000 with value 0.05 adds Stats.toInteger(50) to
                // maxHp. The flat variant adds the value itself.
                case EffectType.Value.Max_Hp_UpDown_By_Percent: deltaStats.maxHp += Stats.toInteger(percentOf(s.maxHp, value)); break;
                case EffectType.Value.Max_Hp_UpDown_By_N: deltaStats.maxHp += Stats.toInteger(value); break;
                case EffectType.Value.Max_Cp_UpDown_By_Percent: deltaStats.maxCp += Stats.toInteger(percentOf(s.maxCp, value)); break;
                case EffectType.Value.Max_Cp_UpDown_By_N: deltaStats.maxCp += Stats.toInteger(value); break;
                case EffectType.Value.Pap_UpDown_By_Percent: deltaStats.physicalAp += Stats.toInteger(percentOf(s.physicalAp, value)); break;
                case EffectType.Value.Pap_UpDown_By_N: deltaStats.physicalAp += Stats.toInteger(value); break;
                case EffectType.Value.Map_UpDown_By_Percent: deltaStats.magicAp += Stats.toInteger(percentOf(s.magicAp, value)); break;
                case EffectType.Value.Map_UpDown_By_N: deltaStats.magicAp += Stats.toInteger(value); break;
                case EffectType.Value.Def_UpDown_By_Percent: deltaStats.defense += Stats.toInteger(percentOf(s.defense, value)); break;
                case EffectType.Value.Def_UpDown_By_N: deltaStats.defense += Stats.toInteger(value); break;
                // Rate stats add the value directly as a fraction, with no base stat involved.
                case EffectType.Value.Dodge_UpDown_By_Percent: deltaStats.dodgeRate += value; break;
                case EffectType.Value.MezResist_UpDown_By_Percent: deltaStats.mezResistRate += value; break;
                case EffectType.Value.CriticalResist_UpDown_By_Percent: deltaStats.criticalResistRate += value; break;
                case EffectType.Value.Block_UpDown_By_Percent: deltaStats.blockRate += value; break;
                case EffectType.Value.Block_Absorb_UpDown_By_Percent: deltaStats.blockAbsorbRate += value; break;
                case EffectType.Value.CriticalRateUpDown_By_Percent: deltaStats.criticalRate += value; break;
                case EffectType.Value.BlowRateUpDown_By_Percent: deltaStats.blowRate += value; break;
                case EffectType.Value.CooldownTime_UpDown_By_Percent: cooldownTimeRate += value; break;
                // These cases return before the flag step, so they never set shouldApplyStats.
                // Heal_By_Percent adds to hpDelta in the same way as Hp_UpDown_By_Percent.
                case EffectType.Value.Hp_UpDown_By_Percent: hpDelta += Stats.toInteger(percentOf(s.maxHp, value)); return true;
                case EffectType.Value.Hp_UpDown_By_N: hpDelta += Stats.toInteger(value); return true;
                case EffectType.Value.Heal_By_Percent: hpDelta += Stats.toInteger(percentOf(s.maxHp, value)); return true;
                case EffectType.Value.Cp_UpDown_By_Percent: cpDelta += Stats.toInteger(percentOf(s.maxCp, value)); return true;
                case EffectType.Value.Stats_All_UpDown_By_Percent:
                case EffectType.Value.Stats_All_UpDown_By_N:
                    // Applies the same value to each of the first seven Ability values. It is a
                    // percentage of each one only for the percent variant.
                    for (int i = 0; i < 7; ++i)
                    {
                        addAbility((Ability)i, s, value, effectType == EffectType.Value.Stats_All_UpDown_By_Percent);
                    }
                    break;
                default:
                    int code = (int)effectType;
                    // Per-ability codes are read as pairs, with the percent code first and then
                    // the flat code, from Str to Luc. For example, an offset of 3 gives ability 1
                    // as a flat amount. Codes outside this range return false and change nothing.
                    if (code >= (int)EffectType.Value.Stats_Str_UpDown_By_Percent && code <= (int)EffectType.Value.Stats_Luc_UpDown_By_N)
                    {
                        int offset = code - (int)EffectType.Value.Stats_Str_UpDown_By_Percent;
                        addAbility((Ability)(offset / 2), s, value, offset % 2 == 0);
                        break;
                    }
                    return false;
            }
            // The flag is set only when collection was asked for in init.
            if (_shouldCollectStats)
            {
                shouldApplyStats = true;
            }
            return true;
        }

        void addAbility(Ability ability, BaseStats s, float value, bool isPercent)
        {
            // In percent mode, the amount is taken from the base's value of the same ability.
            deltaStats[ability] = deltaStats[ability] + (isPercent ? percentOf(s[ability], value) : value);
        }
    }
}
