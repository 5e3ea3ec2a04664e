using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// Reads the effect scripts of a buff into EffectStats. An effect is worth effect_value_1 plus
    /// effect_value_2 for each skill level above 1.
    /// </summary>
    public class EffectScriptManager : Singleton<EffectScriptManager>
    {
        static public float getEffectValue(EffectScriptTemplate template, int level)
        {
            return template.getEffectValue(0) + template.getEffectValue(1) * (level - 1);
        }

        /// <summary>
        /// Expedition effects are counted only when withExpedition is set; server-only effects
        /// other than those are skipped.
        /// </summary>
        public void analyzeBuffEffects(EffectStats effectStats, BuffTemplate buffTemplate, int buffLevel, bool withExpedition, BaseEntity caster = null, BaseEntity target = null)
        {
            if (buffTemplate == null)
            {
                return;
            }
            for (int i = 0, count = buffTemplate.effectScriptCodes.Count; i < count; ++i)
            {
                EffectScriptTemplate template = EffectScriptTable.instance.getTemplate(buffTemplate.effectScriptCodes[i]);
                if (template == null)
                {
                    continue;
                }
                if (template.isExpedition ? !withExpedition : template.isServerOnly)
                {
                    continue;
                }
                effectStats.addEffect(template.effectType, getEffectValue(template, buffLevel));
            }
        }

        /// <summary>
        /// A relayed damage result is run through the hittee's own Attacked buffs on this client
        /// before it is sent on.
        /// </summary>
        public void reanalyzeEffectResult(BaseEntity hittee, EffectResult effectResult)
        {
            if (hittee.cachedSkill != null && effectResult.isDamaged())
            {
                hittee.cachedSkill.buffController.act(BuffActType.Value.Attacked, hittee, effectResult);
            }
        }
    }
}
