/*
 * Base of every battle object. initialize assigns the type, the summoner and a fresh id, and
 * spawned and despawned add the object to GameManager.entityTicker and remove it, so that tick
 * runs every frame. Side, control, sync and level all follow the summoner chain upward, so a
 * summonee acts as its summoner does. The virtual defaults here describe an object that never dies
 * and is never invincible.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Base of every battle entity: its type and id, its summoner, its buffs (through its skill
    /// component) and its place. Subclasses say whether it lives, dies and fights.
    /// </summary>
    public class BaseEntity : PoolableObject
    {
        /// <summary>
        /// Shared by all entities and incremented before use, so the first id handed out is 1.
        /// </summary>
        static uint _lastEntityId;

        /// <summary>
        /// Stays a default EntityInfo until initialize gives it a type and an id.
        /// </summary>
        EntityInfo _entityInfo = new EntityInfo();
        bool _isSpawned;

        public EntityType.Value entityType { get; private set; }
        public int entityCode { get; protected set; }
        public BaseEntity summoner { get; private set; }
        public bool isForGui { get; protected set; }
        public Transform effectPosition;

        public CharacterSkill cachedSkill { get; private set; }
        public CharacterFx cachedFx { get; private set; }

        public EntityInfo entityInfo { get { return _entityInfo; } }
        public EntityId entityId { get { return (EntityId)(ulong)_entityInfo.entityId; } }

        public bool isCharacter { get { return this is BaseCharacter; } }
        public bool isPlayer { get { return entityType == EntityType.Value.Player; } }
        public bool isMonster { get { return entityType == EntityType.Value.Monster; } }
        public bool isSupporter { get { return entityType == EntityType.Value.Supporter; } }
        public bool isNpc { get { return EntityType.isNpc(entityType) || EntityType.isSummonee(entityType); } }
        public bool isDrone { get { return entityType == EntityType.Value.Drone; } }
        public bool isPet { get { return entityType == EntityType.Value.Pet; } }
        public bool isSummonee { get { return EntityType.isSummonee(entityType); } }
        public bool isBreakable { get { return entityType == EntityType.Value.BreakableEntity; } }
        // A player of the other side in a match (PvP).
        public bool isOpponent { get; set; }

        /// <summary>
        /// On the players' side: players and supporters, and whatever they summoned.
        /// </summary>
        public bool isAlly
        {
            get
            {
                if (summoner != null)
                {
                    // Follows summoners upward, so a summonee of a summonee takes the top
                    // summoner's side.
                    return summoner.isAlly;
                }
                // Only players and supporters start on the allied side, and an opponent player
                // does not; monsters, npcs and every other type are never allies.
                return (isPlayer || isSupporter) && !isOpponent;
            }
        }

        public virtual ElementType elementType { get { return ElementType.none; } }

        protected override void Awake()
        {
            base.Awake();
            if (effectPosition == null)
            {
                // Effects fall back to the entity's own transform when no anchor was set on the
                // prefab.
                effectPosition = transform;
            }
            cachedSkill = GetComponent<CharacterSkill>();
            cachedFx = GetComponent<CharacterFx>();
        }

        public void setEntityType(EntityType.Value type)
        {
            // Changes only the type; the id and the summoner stay as they were.
            entityType = type;
        }

        public virtual void initialize(EntityType.Value type, BaseEntity summoner)
        {
            entityType = type;
            this.summoner = summoner;
            // Each call takes a new id, so a pooled object gets a different id every time it is
            // initialized.
            _entityInfo = new EntityInfo(type, ++_lastEntityId);
        }

        /// <summary>
        /// Summonees share their summoner's layer; the others keep their prefab's layer.
        /// </summary>
        public void setLayer(EntityType.Value type, BaseEntity summoner)
        {
            // The type argument is not used; only the presence of a summoner decides.
            if (summoner != null)
            {
                gameObject.layer = summoner.gameObject.layer;
            }
        }

        public virtual void spawned()
        {
            _isSpawned = true;
            GameManager.entityTicker.add(this);
        }

        public virtual void despawned()
        {
            _isSpawned = false;
            GameManager.entityTicker.remove(this);
            // Despawning clears every buff through the skill component, if there is one.
            if (cachedSkill != null)
            {
                cachedSkill.buffController.reset();
            }
        }

        public bool isSpawned()
        {
            return _isSpawned;
        }

        /// <summary>
        /// Runs once a frame while spawned, through GameManager.entityTicker.
        /// </summary>
        public virtual void tick()
        {
            if (cachedSkill != null)
            {
                cachedSkill.tick();
            }
        }

        public virtual void summonerRevived()
        {
        }

        public virtual int getLevel()
        {
            // Unless overridden, the level is the summoner's, followed up the chain, or 1 when
            // there is no summoner.
            return summoner != null ? summoner.getLevel() : 1;
        }

        public virtual float getRadius()
        {
            return 0.5f;
        }

        public virtual string getName()
        {
            return name;
        }

        public virtual string getIconName()
        {
            return null;
        }

        public virtual bool isDead()
        {
            return false;
        }

        public virtual bool isInvincible()
        {
            return false;
        }

        public bool isHostileTo(BaseEntity other)
        {
            if (other == null || other == this)
            {
                return false;
            }
            // A breakable is hostile to everything but itself, whichever side it is on; null and
            // the entity itself never count.
            if (isBreakable || other.isBreakable)
            {
                return true;
            }
            return isAlly != other.isAlly;
        }

        /// <summary>
        /// Whether this client runs the entity; summonees follow their summoner.
        /// </summary>
        public virtual bool shouldControl()
        {
            if (summoner != null)
            {
                return summoner.shouldControl();
            }
            // With no summoner and no override, this client runs the entity.
            return true;
        }

        public virtual bool shouldSynchronize()
        {
            if (summoner != null)
            {
                return summoner.shouldSynchronize();
            }
            // Entities without a summoner do not sync unless a subclass says otherwise.
            return false;
        }

        public virtual bool shouldSyncTransform()
        {
            // Transform sync stops once the entity is dead.
            return shouldSynchronize() && !isDead();
        }

        public void setRotation(Vector3 direction)
        {
            // A zero vector has no direction, so the rotation is left unchanged.
            if (direction.sqrMagnitude > 0f)
            {
                setRotation(Quaternion.LookRotation(direction));
            }
        }

        public void setLocalRotation(Quaternion rotation)
        {
            cachedTransform.localRotation = rotation;
        }

        public void setScale(float scale)
        {
            cachedTransform.localScale = new Vector3(scale, scale, scale);
        }

        public Vector3 navigatablePosition(Vector3 position, float maxDistance = 5)
        {
            // Uses a search distance of 5 unless another is given.
            return Position.navigatablePosition(position, maxDistance);
        }

        /// <summary>
        /// Empty hooks for subclasses that react to a buff being added, overapped or removed.
        /// </summary>
        public virtual void buffAdded(Buff buff)
        {
        }

        public virtual void buffOverapped(Buff buff)
        {
        }

        public virtual void buffRemoved(Buff buff)
        {
        }
    }
}
