/*
 * Six meters keyed by entity id keep per-entity totals, each beside a running sum. Damage and
 * heals are split by the side of the entity that dealt them, and damage and heals received by
 * allies are tracked as well. Battle code feeds addDamage and addHeal as hits land, and the
 * getters return copies sorted largest first. Each meter's entry keeps the name and icon the
 * entity had when it first scored.
 */
using System.Collections.Generic;

namespace Pelteto
{
    /// <summary>
    /// Sums damage and healing per entity in a battle, on the allies' side and the enemies' side.
    /// "Ally dealt/healed" counts what allies received.
    /// </summary>
    public class DamageMeterManager : Singleton<DamageMeterManager>
    {
        /// <summary>
        /// The deal and heal meters are keyed by the dealer or healer, while the two ally-received
        /// meters are keyed by the target.
        /// </summary>
        Dictionary<EntityId, DamageMeterInfo> _dealAlly = new Dictionary<EntityId, DamageMeterInfo>();
        Dictionary<EntityId, DamageMeterInfo> _dealEnemy = new Dictionary<EntityId, DamageMeterInfo>();
        Dictionary<EntityId, DamageMeterInfo> _healAlly = new Dictionary<EntityId, DamageMeterInfo>();
        Dictionary<EntityId, DamageMeterInfo> _healEnemy = new Dictionary<EntityId, DamageMeterInfo>();
        Dictionary<EntityId, DamageMeterInfo> _allyDealt = new Dictionary<EntityId, DamageMeterInfo>();
        Dictionary<EntityId, DamageMeterInfo> _allyHealed = new Dictionary<EntityId, DamageMeterInfo>();

        /// <summary>
        /// Each total grows together with its meter, so it equals the sum of that meter's entries.
        /// </summary>
        public ulong totoaDealAlly { get; private set; }
        public ulong totalDealEnemy { get; private set; }
        public ulong totalHealAlly { get; private set; }
        public ulong totalHealEnemy { get; private set; }
        public ulong totalAllyDealtDamage { get; private set; }
        public ulong totalAllyHealedDamage { get; private set; }

        /// <summary>
        /// amount is what the target lost; a summonee's damage counts for its summoner.
        /// </summary>
        public void addDamage(BaseEntity attacker, BaseEntity target, int amount)
        {
            // A null attacker or a non-positive amount is ignored. A null target still credits the
            // dealer and only skips the received meter.
            if (attacker == null || amount <= 0)
            {
                return;
            }
            // Damage from a summonee credits its summoner, so a summoned creature hitting for 50
            // adds 50 to the summoner's entry. A summonee without a summoner is credited itself.
            BaseEntity dealer = attacker.isSummonee && attacker.summoner != null ? attacker.summoner : attacker;
            // amount is positive here, so the cast to ulong keeps its value.
            ulong value = (ulong)amount;
            if (dealer.isAlly)
            {
                add(_dealAlly, dealer, value);
                totoaDealAlly += value;
            }
            else
            {
                add(_dealEnemy, dealer, value);
                totalDealEnemy += value;
            }
            // The target side is counted on its own, so an ally hitting an ally appears in both
            // the ally deal meter and the ally received meter.
            if (target != null && target.isAlly)
            {
                add(_allyDealt, target, value);
                totalAllyDealtDamage += value;
            }
        }

        public void addHeal(BaseEntity healer, BaseEntity target, int amount)
        {
            if (healer == null || amount <= 0)
            {
                return;
            }
            // Unlike damage, heals stay with the healer, even when it is a summonee.
            ulong value = (ulong)amount;
            if (healer.isAlly)
            {
                add(_healAlly, healer, value);
                totalHealAlly += value;
            }
            else
            {
                add(_healEnemy, healer, value);
                totalHealEnemy += value;
            }
            if (target != null && target.isAlly)
            {
                add(_allyHealed, target, value);
                totalAllyHealedDamage += value;
            }
        }

        public List<KeyValuePair<EntityId, DamageMeterInfo>> getDealMeterAlly() { return sorted(_dealAlly); }
        public List<KeyValuePair<EntityId, DamageMeterInfo>> getDealMeterEnemy() { return sorted(_dealEnemy); }
        public List<KeyValuePair<EntityId, DamageMeterInfo>> getHealMeterAlly() { return sorted(_healAlly); }
        public List<KeyValuePair<EntityId, DamageMeterInfo>> getHealMeterEnemy() { return sorted(_healEnemy); }
        public List<KeyValuePair<EntityId, DamageMeterInfo>> getAllyDealtDamage() { return sorted(_allyDealt); }
        public List<KeyValuePair<EntityId, DamageMeterInfo>> getAllyHealedDamage() { return sorted(_allyHealed); }

        void add(Dictionary<EntityId, DamageMeterInfo> meter, BaseEntity entity, ulong value)
        {
            // The first add for an id records the entity's name and icon. Later adds only increase
            // the amount, which heals also store in the damage field.
            EntityId id = entity.entityId;
            DamageMeterInfo info;
            if (!meter.TryGetValue(id, out info))
            {
                info = new DamageMeterInfo(entity.getName(), entity.getIconName());
                meter.Add(id, info);
            }
            info.damage += value;
        }

        // 큰 값부터
        List<KeyValuePair<EntityId, DamageMeterInfo>> sorted(Dictionary<EntityId, DamageMeterInfo> meter)
        {
            // The copy is sorted, not the dictionary. List.Sort is not stable, so entries with
            // equal amounts may come in any order.
            var list = new List<KeyValuePair<EntityId, DamageMeterInfo>>(meter);
            list.Sort((a, b) => b.Value.damage.CompareTo(a.Value.damage));
            return list;
        }
    }
}
