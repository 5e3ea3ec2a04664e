namespace Pelteto
{
    /// <summary>
    /// A player's skills; items the player uses work through their buffs.
    /// </summary>
    public class PlayerSkill : CharacterSkill
    {
        public void applyConsumableItemEffect(ConsumableItemTemplate itemTemplate)
        {
            buffController.applyConsumableItemBuffFrom(owner, itemTemplate);
        }
    }
}
