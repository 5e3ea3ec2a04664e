/*
 * Wraps a ulong so an id can be a reference-typed key; an explicit cast creates one and an
 * implicit cast reads it back.
 */
namespace Pelteto
{
    /// <summary>
    /// A battle entity's id, used as a key by the damage meter. 0 is no id.
    /// </summary>
    public class EntityId
    {
        readonly ulong _value;

        EntityId(ulong value)
        {
            _value = value;
        }

        static public explicit operator EntityId(ulong value)
        {
            return new EntityId(value);
        }

        static public implicit operator ulong(EntityId id)
        {
            // A null EntityId converts to 0 rather than throwing.
            return ReferenceEquals(id, null) ? 0 : id._value;
        }

        public override bool Equals(object obj)
        {
            EntityId other = obj as EntityId;
            // Equality goes by value, so two instances cast from the same ulong match as keys;
            // GetHashCode hashes the same value to agree.
            return !ReferenceEquals(other, null) && other._value == _value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}
