using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Scenery that breaks when hit, dropping items. It wakes when the local player comes within
    /// sensingDistance (BreakableEntityManager).
    /// </summary>
    public class BreakableEntity : BaseEntity
    {
        public DataCode.Value breakableEntityCode;
        public float sensingDistance = 10f;
        public BreakableEntityDropInfo dropItemInfo = new BreakableEntityDropInfo();

        bool _isBroken;

        public BreakableEntityTemplate breakableEntityTemplate { get; private set; }

        /// <summary>
        /// Raised with the entity and the one who hit it; the handler decides whether it breaks.
        /// </summary>
        public event Action<BreakableEntity, BaseEntity> eventBreak;

        public void setBreakableEntityCode(DataCode.Value code)
        {
            breakableEntityCode = code;
        }

        public void initialize(BreakableEntityTemplate template)
        {
            breakableEntityTemplate = template;
            _isBroken = false;
            initialize(EntityType.Value.BreakableEntity, null);
            spawned();
        }

        public bool canBreak()
        {
            return !_isBroken && isSpawned();
        }

        public override bool isDead()
        {
            return _isBroken;
        }

        public void hitBy(BaseEntity breaker)
        {
            if (eventBreak != null)
            {
                eventBreak(this, breaker);
            }
        }

        /// <summary>
        /// Breaks and scatters the drops around itself; each drop is owned by the breaker.
        /// </summary>
        public void breakNow(List<DropItemInfo> dropItemInfos, BaseEntity breaker)
        {
            _isBroken = true;
            for (int i = 0, count = dropItemInfos.Count; i < count; ++i)
            {
                DropItemInfo info = dropItemInfos[i];
                if (ObjectPoolManager.getPool(info.dropItemCode) == null
                    && !ObjectPoolManager.instance.createEntityPool(EntityType.Value.DropItem, info.dropItemCode))
                {
                    continue;
                }
                DropItem dropItem = DropItemManager.instance.acquireDropItem(info);
                Vector3 offset = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
                dropItem.setPosition(navigatablePosition(cachedTransform.position + offset));
                DropItemManager.instance.spawnDropItem(dropItem, info, breaker);
            }
            gameObject.SetActive(false);
        }
    }
}
