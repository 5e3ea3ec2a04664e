/*
 * Holds three nested enums that name positions, so each member's integer is its zero-based order;
 * for example, passive.Evasion is 4.
 */
namespace Pelteto
{
    /// <summary>
    /// Slot indexes of the starting skill set, one enum per skill category.
    /// </summary>
    static public class SkillType
    {
        public enum passive
        {
            /// <summary>
            /// Values count up from 0 in declaration order, so a member inserted in the middle
            /// renumbers every member after it.
            /// </summary>
            Health,
            Power,
            HealPower,
            SpPower,
            Evasion,
            SpPlus,
        }

        public enum bag
        {
            Potion,
            UpperPotion,
            HighPotion,
            UpperHighPotion,
            AntiStun,
            AntiCurse,
        }

        public enum formation
        {
            AutoAttack,
            NormalAttack,
            MasterDefence,
            MasterShield,
            FastAttack,
            StampingAttack,
            AntiKnockBackDefence,
            MentalAttackDefence,
            ExplosionAttack,
            AutoGuard,
            SonicAttack,
        }
    }
}
