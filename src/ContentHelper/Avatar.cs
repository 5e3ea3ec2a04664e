/*
 * Builds the colored text that avatar screens show: a level-and-name caption, the ability, attack,
 * defence and extra stat lines, and a full multi-line detail sheet. Each line is assembled in one
 * shared static StringBuilder as a label, two spaces, a value and an optional increase marker. The
 * text and value parts go through Colors.makeColorNGUIText with the ability or abilityValue
 * colors, and rates are multiplied by 100 to show as percentages, with some capped against
 * PropertyTable maxima. The label-filling methods write into the given UILabel array by fixed
 * index, while the other two methods return the built string. Two gates are also provided: one for
 * the avatar level limit per scene type and one for tutorial progress on a stage type.
 */
using System.Text;
using Pelteto;
using UnityEngine;

namespace ContentHelper
{
    public static class Avatar
    {
        /// <summary>
        /// Shared buffer reused by every text builder; each line starts by setting Length to 0, so
        /// builds must not interleave. Results are taken with ToString before the next reset, so
        /// earlier strings stay valid.
        /// </summary>
        static StringBuilder _abilityText = new StringBuilder(1024);

        /// <summary>
        /// A null avatar yields an empty string; otherwise level 12 gives the "Lv12" part colored
        /// with Colors.level, then a space and the uncolored name.
        /// </summary>
        public static string getLevelAndName(AvatarBase avatar)
        {
            if (avatar == null)
            {
                return string.Empty;
            }

            return string.Format("{0} {1}", Pelteto.Colors.makeColorNGUIText(string.Format("Lv{0}", avatar.currentLevel), Pelteto.Colors.level), avatar.name);
        }

        /// <summary>
        /// Fills texts[0] through texts[6] in the order strength, dexterity, condition,
        /// intelligence, wisdom, charisma, lucky, so the array needs at least seven labels. Each
        /// line shows the current ability value and, if the matching increasedStats entry is
        /// nonzero, an up or down marker.
        /// </summary>
        public static void getTextBasicAbility(AvatarStats stats, BaseStats increasedStats, UILabel[] texts)
        {
            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_strength")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.strength));
            addIncreasedStatPoint(_abilityText, increasedStats[Ability.strength]);
            texts[0].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_dexterity")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.dexterity));
            addIncreasedStatPoint(_abilityText, increasedStats[Ability.dexterity]);
            texts[1].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_condition")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.condition));
            addIncreasedStatPoint(_abilityText, increasedStats[Ability.condition]);
            texts[2].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_intelligence")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.intelligence));
            addIncreasedStatPoint(_abilityText, increasedStats[Ability.intelligence]);
            texts[3].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_wisdom")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.wisdom));
            addIncreasedStatPoint(_abilityText, increasedStats[Ability.wisdom]);
            texts[4].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_charisma")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.charisma));
            addIncreasedStatPoint(_abilityText, increasedStats[Ability.charisma]);
            texts[5].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_lucky")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.lucky));
            addIncreasedStatPoint(_abilityText, increasedStats[Ability.lucky]);
            texts[6].text = _abilityText.ToString();
        }

        /// <summary>
        /// Fills texts[0] through texts[7], so at least eight labels are needed. CP and the four
        /// attack powers are shown as integers with point increases, while critical and blow rate
        /// are percentages capped by PropertyTable maxima with ratio increases.
        /// </summary>
        public static void getTextAttackAbility(AvatarStats stats, BaseStats increasedStats, UILabel[] texts)
        {
            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString("CP"));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.maxCp)));
            // The cast to int drops the fraction toward zero, so an increase of 0.7 becomes 0 and
            // shows no marker.
            addIncreasedStatPoint(_abilityText, (int)increasedStats.maxCp);
            texts[0].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_physicalAp")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.physicalAp)));
            addIncreasedStatPoint(_abilityText, (int)increasedStats.physicalAp);
            texts[1].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_physicalCriticalAp")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.physicalCriticalAp)));
            addIncreasedStatPoint(_abilityText, (int)increasedStats.physicalCriticalAp);
            texts[2].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_magicAp")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.magicAp)));
            addIncreasedStatPoint(_abilityText, (int)increasedStats.magicAp);
            texts[3].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_magicCriticalAp")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.magicCriticalAp)));
            addIncreasedStatPoint(_abilityText, (int)increasedStats.magicCriticalAp);
            texts[4].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_CriticalAp")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getMaxStatsValueString(stats.criticalRate, PropertyTable.rateAvatarStatMaxCritical));
            addIncreasedStatRatio(_abilityText, increasedStats.criticalRate);
            texts[5].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_blowRate")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getMaxStatsValueString(stats.blowRate, PropertyTable.rateAvatarStatMaxBlow));
            addIncreasedStatRatio(_abilityText, increasedStats.blowRate);
            texts[6].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_skillcolltime_decrease")));
            _abilityText.Append("  ");
            // Cooldown rate is taken as an absolute value before capping, and this line gets no
            // increase marker.
            _abilityText.AppendFormat(getMaxStatsValueString(Mathf.Abs(stats.cooldownTimeRate), PropertyTable.rateAvatarStatMaxCoolTime));
            texts[7].text = _abilityText.ToString();

        }

        /// <summary>
        /// Fills texts[0] through texts[6]: HP and defense as integers, then critical resist, mez
        /// resist, block, block absorb and dodge as percentages.
        /// </summary>
        public static void getTextDefenceAbility(AvatarStats stats, BaseStats increasedStats, UILabel[] texts)
        {
            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString("HP"));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.maxHp)));
            addIncreasedStatPoint(_abilityText, (int)increasedStats.maxHp);
            texts[0].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_defense")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.defense)));
            addIncreasedStatPoint(_abilityText, (int)increasedStats.defense);
            texts[1].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_criticalResistRate")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getMaxStatsValueString(stats.criticalResistRate, PropertyTable.rateAvatarStatMaxCriticalResist));
            addIncreasedStatRatio(_abilityText, increasedStats.criticalResistRate);
            texts[2].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_mezResistRate")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getMaxStatsValueString(stats.mezResistRate, PropertyTable.rateAvatarStatMaxMezResitst));
            addIncreasedStatRatio(_abilityText, increasedStats.mezResistRate);
            texts[3].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_blockRate")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getMaxStatsValueString(stats.blockRate, PropertyTable.rateAvatarStatMaxBlock));
            addIncreasedStatRatio(_abilityText, increasedStats.blockRate);
            texts[4].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_blockAbsorbRate")));
            _abilityText.Append("  ");
            // Block absorb has no cap here; it is scaled to a percent and printed with G2, which
            // keeps two significant digits, so 0.0512 shows as "5.1%".
            _abilityText.AppendFormat(getStatsValueString(string.Format("{0:G2}%", toStatsPercentFloat(stats.blockAbsorbRate))));
            addIncreasedStatRatio(_abilityText, increasedStats.blockAbsorbRate);
            texts[5].text = _abilityText.ToString();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_dodgeRate")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getMaxStatsValueString(stats.dodgeRate, PropertyTable.rateAvatarStatMaxDodge));
            addIncreasedStatRatio(_abilityText, increasedStats.dodgeRate);
            texts[6].text = _abilityText.ToString();
        }

        /// <summary>
        /// Returns a single line for rare drop rate instead of writing to a label.
        /// </summary>
        public static string getTextEtcAbility(AvatarStats stats, BaseStats increasedStats)
        {
            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_rareDropRate")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(string.Format("{0:G2}%", toStatsPercentFloat(stats.rareDropRate))));
            addIncreasedStatRatio(_abilityText, increasedStats.rareDropRate);
            return _abilityText.ToString();
        }

        /// <summary>
        /// Returns every stat as one newline-separated block with no trailing newline, using
        /// increases computed from stats itself.
        /// </summary>
        public static string getTextDetailAbility(AvatarStats stats)
        {
            // Computed once and used for every line below, so all markers come from the same
            // snapshot.
            BaseStats inceasedStats = stats.increasedStats();

            _abilityText.Length = 0;
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_strength")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.strength));
            addIncreasedStatPoint(_abilityText, inceasedStats[Ability.strength]);

            // AppendLine sits before each following entry, not after each one, which is why the
            // block ends without a newline.
            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_dexterity")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.dexterity));
            addIncreasedStatPoint(_abilityText, inceasedStats[Ability.dexterity]);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_condition")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.condition));
            addIncreasedStatPoint(_abilityText, inceasedStats[Ability.condition]);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_intelligence")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.intelligence));
            addIncreasedStatPoint(_abilityText, inceasedStats[Ability.intelligence]);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_wisdom")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.wisdom));
            addIncreasedStatPoint(_abilityText, inceasedStats[Ability.wisdom]);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_charisma")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.charisma));
            addIncreasedStatPoint(_abilityText, inceasedStats[Ability.charisma]);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_lucky")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getAbilityString(stats, Pelteto.Ability.lucky));
            addIncreasedStatPoint(_abilityText, inceasedStats[Ability.lucky]);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString("HP"));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.maxHp)));
            addIncreasedStatPoint(_abilityText, (int)inceasedStats.maxHp);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString("CP"));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.maxCp)));
            addIncreasedStatPoint(_abilityText, (int)inceasedStats.maxCp);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_defense")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.defense)));
            addIncreasedStatPoint(_abilityText, (int)inceasedStats.defense);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_blockRate")));
            _abilityText.Append("  ");
            // The detail sheet converts block, absorb, dodge, critical, blow and rare drop rates
            // to integer percents with no cap. This differs from the label views, which keep
            // decimals or cap.
            _abilityText.AppendFormat(getStatsValueString(string.Format("{0:G2}%", toStatsPercent(stats.blockRate))));
            addIncreasedStatRatio(_abilityText, inceasedStats.blockRate);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_blockAbsorbRate")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(string.Format("{0:G2}%", toStatsPercent(stats.blockAbsorbRate))));
            addIncreasedStatRatio(_abilityText, inceasedStats.blockAbsorbRate);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_dodgeRate")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(string.Format("{0:G2}%", toStatsPercent(stats.dodgeRate))));
            addIncreasedStatRatio(_abilityText, inceasedStats.dodgeRate);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_CriticalAp")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(string.Format("{0:G2}%", toStatsPercent(stats.criticalRate))));
            addIncreasedStatRatio(_abilityText, inceasedStats.criticalRate);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_blowRate")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(string.Format("{0:G2}%", toStatsPercent(stats.blowRate))));
            addIncreasedStatRatio(_abilityText, inceasedStats.blowRate);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_criticalResistRate")));
            _abilityText.Append("  ");
            // Critical resist and mez resist still go through the capped helper here, so they show
            // two decimals or the MAX form.
            _abilityText.AppendFormat(getMaxStatsValueString(stats.criticalResistRate, PropertyTable.rateAvatarStatMaxCriticalResist));
            addIncreasedStatRatio(_abilityText, inceasedStats.criticalResistRate);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_mezResistRate")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getMaxStatsValueString(stats.mezResistRate, PropertyTable.rateAvatarStatMaxMezResitst));
            addIncreasedStatRatio(_abilityText, inceasedStats.mezResistRate);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_rareDropRate")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(string.Format("{0:G2}%", toStatsPercent(stats.rareDropRate))));
            addIncreasedStatRatio(_abilityText, inceasedStats.rareDropRate);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_physicalAp")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.physicalAp)));
            addIncreasedStatPoint(_abilityText, (int)inceasedStats.physicalAp);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_physicalCriticalAp")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.physicalCriticalAp)));
            addIncreasedStatPoint(_abilityText, (int)inceasedStats.physicalCriticalAp);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_magicAp")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.magicAp)));
            addIncreasedStatPoint(_abilityText, (int)inceasedStats.magicAp);

            _abilityText.AppendLine();
            _abilityText.AppendFormat(getStatsString(Pelteto.L10n.getText("txt_ui_ability_magicCriticalAp")));
            _abilityText.Append("  ");
            _abilityText.AppendFormat(getStatsValueString(Pelteto.L10n.toIntString(stats.magicCriticalAp)));
            addIncreasedStatPoint(_abilityText, (int)inceasedStats.magicCriticalAp);

            return _abilityText.ToString();
        }

        /// <summary>
        /// Colors a stat label with Colors.ability.
        /// </summary>
        static string getStatsString(string text)
        {
            return Pelteto.Colors.makeColorNGUIText(text, Pelteto.Colors.ability);
        }

        /// <summary>
        /// Colors a stat value with Colors.abilityValue.
        /// </summary>
        static string getStatsValueString(string text)
        {
            return Pelteto.Colors.makeColorNGUIText(text, Pelteto.Colors.abilityValue);
        }

        /// <summary>
        /// Reads the ability from stats, turns it into an integer with Stats.toInteger and a
        /// localized number with L10n.toIntString, then colors it as a value.
        /// </summary>
        static string getAbilityString(AvatarStats stats, Ability ability)
        {
            string s = Pelteto.L10n.toIntString(Pelteto.Stats.toInteger(stats[ability]));
            return Colors.makeColorNGUIText(s, Pelteto.Colors.abilityValue);
        }

        /// <summary>
        /// Both inputs are fractions scaled by 100. With curr 0.35 and max 0.30, 35 is at least 30,
        /// so the result is the max "30.00" in goldCoinColor followed by "%(MAX)". With curr 0.125
        /// the result is "12.50%", uncolored here, since callers pass it on without further
        /// coloring.
        /// </summary>
        public static string getMaxStatsValueString(float currValue, float maxValue)
        {
            float currentValue = toStatsPercentFloat(currValue);
            float maximumValue = toStatsPercentFloat(maxValue);

            // Reaching the cap exactly also takes the MAX branch.
            if (currentValue >= maximumValue)
            {
                return string.Format("{0}%(MAX)", Pelteto.Colors.makeColorNGUIText(string.Format("{0:F2}", maximumValue), Pelteto.Colors.goldCoinColor));
            }
            else
            {
                return string.Format("{0:F2}%", currentValue);
            }
        }

        /// <summary>
        /// Float increases are turned into integers with Stats.toInteger before the zero check, so
        /// a small fraction may produce no marker.
        /// </summary>
        static void addIncreasedStatPoint(StringBuilder text, float point)
        {
            addIncreasedStatPoint(text, Pelteto.Stats.toInteger(point));
        }

        /// <summary>
        /// Appends nothing for zero. Otherwise it appends two spaces, an arrow and the number
        /// formatted with N0, colored itemUpper for gains and itemLower for losses.
        /// </summary>
        static void addIncreasedStatPoint(StringBuilder text, int point)
        {
            if (point == 0)
            {
                return;
            }

            string icon = null;
            // The white default is always replaced by one of the two branches below.
            Color textColor = Color.white;
            if (point > 0)
            {
                icon = "▲";
                textColor = Colors.itemUpper;
            }
            else
            {
                icon = "▼";
                textColor = Colors.itemLower;
            }

            // N0 keeps the sign and adds culture group separators, so -3 gives "  ▼ -3" and 1234
            // gives "  ▲ 1,234" under an English culture.
            text.Append(Colors.makeColorNGUIText(string.Format("  {0} {1:N0}", icon, point), textColor));
        }

        /// <summary>
        /// Turns a fraction into a percent without rounding, so 0.25 becomes 25.
        /// </summary>
        static float toStatsPercentFloat(float rate)
        {
            return rate * 100.0f;
        }

        /// <summary>
        /// Same scaling as toStatsPercentFloat, then Stats.toInteger, so the result has no decimal
        /// part.
        /// </summary>
        static int toStatsPercent(float rate)
        {
            return Pelteto.Stats.toInteger(rate * 100.0f);
        }

        /// <summary>
        /// Zero appends nothing, as does NaN since both comparisons are false. A ratio of 0.05
        /// appends two spaces and then "▲ 5%" colored itemUpper; -0.05 gives "▼ -5%" in itemLower.
        /// </summary>
        static void addIncreasedStatRatio(StringBuilder text, float ratio)
        {
            if (ratio > 0)
            {
                text.Append("  ");

                text.Append(Colors.makeColorNGUIText(string.Format("▲ {0:G2}%", ratio * 100.0f), Colors.itemUpper));
            }
            else if (ratio < 0)
            {
                text.Append("  ");
                text.Append(Colors.makeColorNGUIText(string.Format("▼ {0:G2}%", ratio * 100.0f), Colors.itemLower));
            }
        }

        /// <summary>
        /// Uses the account's active avatar; a level equal to the limit from Etc.getLevelLimit
        /// already passes.
        /// </summary>
        public static bool enoughLevelLimit(SceneSubType type)
        {
            return (Singleton<Account>.instance.activeAvatar.currentLevel >= Etc.getLevelLimit(type));
        }

        /// <summary>
        /// Returns true when the current stage is of the given type and any tutorial from category
        /// 0 up to the target is still unplayed. It returns false when the stage type differs or
        /// all of them are done.
        /// </summary>
        public static bool hasTutorialStageLimits(StageType.Value targetStageType, Pelteto.Protocol.TutorialCategory targetCategory)
        {
            if (MonoSingleton<SceneManager>.instance.currentStageType != targetStageType)
            {
                return false;
            }

            // The loop runs over byte values up to and including the target. For a target whose
            // value is 3, it checks categories 0, 1, 2 and 3, and returns true at the first one
            // not played.
            for (int i = 0; i <= (byte)targetCategory; ++i)
            {
                if (!Singleton<Account>.instance.isPlayedTutorial((Pelteto.Protocol.TutorialCategory)(byte)i))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
