using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// An item lying on the ground. The player who owns it takes it by coming within
    /// pickupDistance; the manager's callback then credits and releases it.
    /// </summary>
    public class DropItem : BaseEntity
    {
        static int _lastDropId;

        public float pickupDistance = 1f;

        Action<DropItem, Player> _takeCallback;
        bool _isTaken;

        public DropItemInfo dropItemInfo { get; private set; }
        public DropItemTemplate dropItemTemplate { get; private set; }
        public BaseEntity owner { get; private set; }

        public void dropped(DropItemInfo dropItemInfo, BaseEntity owner, Action<DropItem, Player> takeCallback)
        {
            this.dropItemInfo = dropItemInfo;
            this.dropItemTemplate = DropItemTable.instance.getTemplate(dropItemInfo.dropItemCode);
            this.owner = owner;
            _takeCallback = takeCallback;
            _isTaken = false;
            // The manager keys spawned items by name, so each drop gets its own.
            name = string.Format("{0}_{1}", dropItemInfo.dropItemCode, ++_lastDropId);
            initialize(EntityType.Value.DropItem, null);
            spawned();
        }

        public void taken()
        {
            _isTaken = true;
            despawned();
        }

        public override bool isDead()
        {
            return _isTaken;
        }

        public override void tick()
        {
            Player player = owner as Player;
            if (_isTaken || player == null || player.isDead())
            {
                return;
            }
            if (Vector.getSqrDistanceXZ(cachedTransform, player.cachedTransform) <= pickupDistance * pickupDistance)
            {
                _takeCallback(this, player);
            }
        }
    }
}
