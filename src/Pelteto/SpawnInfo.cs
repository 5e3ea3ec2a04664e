using System;

namespace Pelteto
{
    /// <summary>
    /// One spawn entry of a wave: how many entities of a code and level it brings.
    /// </summary>
    [Serializable]
    public class SpawnInfo
    {
        public EntityType.Value entityType = EntityType.Value.Monster;
        public int entityCode;
        public int entityLevel = 1;
        public int entityCount = 1;

        public SpawnInfo()
        {
        }

        public SpawnInfo(SpawnInfo other)
        {
            entityType = other.entityType;
            entityCode = other.entityCode;
            entityLevel = other.entityLevel;
            entityCount = other.entityCount;
        }

        public DataCode.Value asDataCode
        {
            get { return (DataCode.Value)entityCode; }
        }
    }
}
