using System.Collections.Generic;

namespace Pelteto
{
    /// <summary>
    /// The supporters a player has brought into battle.
    /// </summary>
    public class SupporterFormation
    {
        readonly Player _owner;
        readonly List<BaseCharacter> _supporters = new List<BaseCharacter>();

        public SupporterFormation(Player owner)
        {
            _owner = owner;
        }

        // The supporters that follow the owner, as they are spawned and despawned.
        public void add(BaseCharacter supporter)
        {
            _supporters.Add(supporter);
        }

        public void remove(BaseCharacter supporter)
        {
            _supporters.Remove(supporter);
        }

        public void revive(float hpRate)
        {
            for (int i = 0, count = _supporters.Count; i < count; ++i)
            {
                BaseCharacter supporter = _supporters[i];
                if (supporter != null && supporter.isDead())
                {
                    supporter.revived(hpRate);
                }
            }
        }

        /// <summary>
        /// A potion the player drinks works on each living supporter as well.
        /// </summary>
        public void applyConsumableItemEffect(ConsumableItemTemplate itemTemplate)
        {
            for (int i = 0, count = _supporters.Count; i < count; ++i)
            {
                BaseCharacter supporter = _supporters[i];
                if (supporter != null && !supporter.isDead() && supporter.cachedSkill != null)
                {
                    supporter.cachedSkill.buffController.applyConsumableItemBuffFrom(_owner, itemTemplate);
                }
            }
        }
    }
}
