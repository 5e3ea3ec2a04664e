namespace Pelteto
{
    /// <summary>
    /// What a skill or buff did to its target; damage is the HP it took.
    /// </summary>
    public class EffectResult
    {
        public int damage;

        public bool isDamaged()
        {
            return 0 < damage;
        }
    }
}
