namespace Pelteto
{
    // 7 abilities; Abilities indexes its slots with (int)Ability, so the order must stay 0..6.
    public enum Ability
    {
        strength,
        dexterity,
        condition,
        intelligence,
        wisdom,
        charisma,
        lucky,
    }
}
