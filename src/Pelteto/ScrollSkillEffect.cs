namespace Pelteto
{
    /// <summary>
    /// Scroll bonus of a scroll skill: each used scroll adds scrollEffectRate to the buff effects
    /// of effectType.
    /// </summary>
    public class ScrollSkillEffect
    {
        static public readonly ScrollSkillEffect empty = new ScrollSkillEffect();

        public EffectType.Value effectType;
        public int usedScrollCount;
        public float scrollEffectRate;

        public float getEffectScale(EffectType.Value type)
        {
            return type == effectType ? 1f + usedScrollCount * scrollEffectRate : 1f;
        }
    }
}
