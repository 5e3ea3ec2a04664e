using System;

namespace Pelteto
{
    /// <summary>
    /// What to summon, sent to other clients: the entity, its level, its place and how long it stays.
    /// </summary>
    [Serializable]
    public class SummonEntityInfo
    {
        public DataCode.Value entityCode;
        public ushort level;
        public EntityPart.Value entityPart;
        public float duration;
    }
}
