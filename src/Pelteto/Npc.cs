/*
 * Builds a non-player character from its NpcTemplate in one of three ways: initialize sets up a
 * spawned combat npc, initializeForGui a display-only model under a UI parent, and
 * initializeForBattlePower only the template for a power estimate. Each path sets the template,
 * entity code and level before anything reads them. The default weapons come from the template's
 * main and sub weapon codes. The spawn, despawn and death hooks switch the collider and play the
 * character's effects around the base class behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A monster, supporter or summoned character, built from its npc table row at a level.
    /// </summary>
    public class Npc : BaseCharacter
    {
        /// <summary>
        /// Weapon codes from the template, replaced on each initialize.
        /// </summary>
        protected List<DataCode.Value> _equipments = new List<DataCode.Value>();
        /// <summary>
        /// Fetched once in Awake; either component may be missing, and the null checks below allow
        /// that.
        /// </summary>
        Collider _collider;
        protected NpcAI _ai;

        public NpcTemplate npcTemplate { get; protected set; }
        public int npcLevel { get; protected set; }
        public NpcAI cachedNpcAI { get { return _ai; } }

        public bool isEliteAbove
        {
            // Reads the template without a null check, so one of the initialize methods must run
            // first.
            get { return npcTemplate.monsterGrade >= MonsterGrade.Value.Elite; }
        }

        public override ElementType elementType
        {
            get { return npcTemplate != null ? npcTemplate.elementType : ElementType.none; }
        }

        protected override void Awake()
        {
            base.Awake();
            _collider = GetComponent<Collider>();
            _ai = GetComponent<NpcAI>();
            // The level stays 1 until an initialize call sets the real level.
            npcLevel = 1;
        }

        static public List<DataCode.Value> getDefaultEquipments(NpcTemplate template)
        {
            // Only valid codes are added, so the list holds zero, one or two weapons, with the
            // main weapon first.
            var equipments = new List<DataCode.Value>(2);
            if (DataCode.isValid(template.mainWeaponCode))
            {
                equipments.Add(template.mainWeaponCode);
            }
            if (DataCode.isValid(template.subWeaponCode))
            {
                equipments.Add(template.subWeaponCode);
            }
            return equipments;
        }

        /// <summary>
        /// Sets up a monster or supporter of the given code and level; stats are built here
        /// unless a subclass has set them.
        /// </summary>
        public void initialize(DataCode.Value npcCode, int level, EntityType.Value type, BaseEntity summoner)
        {
            // Order matters: the template and level are set before initializeStats reads them, and
            // the base initialize runs in between.
            npcTemplate = NpcTable.instance.getTemplate(npcCode);
            entityCode = (int)npcCode;
            npcLevel = level;
            _equipments = getDefaultEquipments(npcTemplate);
            initialize(type, summoner);
            initializeStats();
        }

        public override void initialize(EntityType.Value type, BaseEntity summoner)
        {
            base.initialize(type, summoner);
            setEntityType(type);
        }

        void initializeStats()
        {
            AvatarStats stats = new AvatarStats();
            // Stats come from the template's base stats at npcLevel; the other arguments are
            // passed as null or zero.
            stats.initialize(npcLevel, npcTemplate.baseStats, null, 0f, 0, null);
            setAvatarStats(stats);
        }

        public void initializeForGui(DataCode.Value npcCode, Transform parent, int level)
        {
            npcTemplate = NpcTable.instance.getTemplate(npcCode);
            entityCode = (int)npcCode;
            npcLevel = level;
            // The GUI copy skips the entity type setup that initialize does, and is placed at the
            // parent's origin with no rotation.
            isForGui = true;
            _equipments = getDefaultEquipments(npcTemplate);
            initializeStats();
            cachedTransform.SetParent(parent, false);
            cachedTransform.localPosition = Vector3.zero;
            cachedTransform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// A hidden npc used only to compute a supporter's battle power.
        /// </summary>
        public void initializeForBattlePower(DataCode.Value npcCode)
        {
            // Level, equipment and stats are left untouched.
            npcTemplate = NpcTable.instance.getTemplate(npcCode);
            entityCode = (int)npcCode;
            isForGui = true;
        }

        public override void spawned()
        {
            base.spawned();
            // The collider is enabled at spawn and disabled at death, so a dead npc's collider
            // stays off until it spawns again.
            enableCollider(true);
            if (cachedCharacterFx != null)
            {
                cachedCharacterFx.setLoopEffets();
                cachedCharacterFx.playSpawnEffect();
            }
        }

        public override void despawned()
        {
            if (cachedCharacterFx != null)
            {
                // The despawn effect starts before the base despawn runs.
                cachedCharacterFx.playDespawnEffect();
            }
            base.despawned();
        }

        public override void diedByAttack(BaseEntity attacker)
        {
            base.diedByAttack(attacker);
            enableCollider(false);
            if (cachedCharacterFx != null)
            {
                cachedCharacterFx.playDieSound();
            }
        }

        public void enableCollider(bool on)
        {
            if (_collider != null)
            {
                _collider.enabled = on;
            }
        }

        public override int getLevel()
        {
            return npcLevel;
        }

        public override string getName()
        {
            // Without a template, the GameObject's name is shown.
            return npcTemplate != null ? L10n.getDataCodeName(npcTemplate.npcCode) : name;
        }

        public override string getIconName()
        {
            return npcTemplate != null ? npcTemplate.iconName : null;
        }
    }
}
