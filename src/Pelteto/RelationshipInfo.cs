namespace Pelteto
{
    /// <summary>
    /// A supporter relationship: activatable once its members are owned, activated once the
    /// player turned it on.
    /// </summary>
    public class RelationshipInfo
    {
        public DataCode.Value relationshipCode;
        public bool isActivatable;
        public bool isActivated;
    }
}
