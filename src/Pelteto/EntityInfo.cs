using System;

namespace Pelteto
{
    /// <summary>
    /// Names an entity across clients: its type and its id in the play session. empty names none.
    /// </summary>
    [Serializable]
    public class EntityInfo
    {
        static public readonly EntityInfo empty = new EntityInfo();

        public EntityType.Value entityType;
        public uint entityId;

        public EntityInfo()
        {
        }

        public EntityInfo(EntityType.Value entityType, uint entityId)
        {
            this.entityType = entityType;
            this.entityId = entityId;
        }
    }
}
