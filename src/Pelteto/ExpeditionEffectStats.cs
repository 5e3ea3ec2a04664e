/*
 * Adds five expedition rates on top of the base stat handling. These cases return true straight
 * away and never set shouldApplyStats. Every other type falls through to EffectStats.addEffect.
 */
namespace Pelteto
{
    /// <summary>
    /// Expedition effects of the spirit passive slots, as fractions (0.1 is 10%).
    /// </summary>
    public class ExpeditionEffectStats : EffectStats
    {
        /// <summary>
        /// The base init resets none of these fields, so they start at 0 only on a new object.
        /// </summary>
        public float timeDownRate;
        public float eventRate;
        public float successRate;
        public float completeExpRate;
        public float getGoldRate;

        public override bool addEffect(EffectType.Value effectType, float value)
        {
            switch (effectType)
            {
                case EffectType.Value.Expedition_Time: timeDownRate += value; return true;
                case EffectType.Value.Expedition_Event_Percent: eventRate += value; return true;
                case EffectType.Value.Expedition_Success_Percent: successRate += value; return true;
                case EffectType.Value.Expedition_Exp_Percent: completeExpRate += value; return true;
                case EffectType.Value.Expedition_Gold_Percent: getGoldRate += value; return true;
            }
            return base.addEffect(effectType, value);
        }
    }
}
