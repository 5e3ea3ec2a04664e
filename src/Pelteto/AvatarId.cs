using System.Globalization;
using Newtonsoft.Json;

namespace Pelteto
{
    /// <summary>
    /// An avatar's (character's) id as the servers send it: a number in JSON, the bare number in URLs and form fields.
    /// 0 is no id; null counts as 0.
    /// </summary>
    [JsonConverter(typeof(IdJsonConverter))]
    public class AvatarId
    {
        static public readonly AvatarId invalid = new AvatarId(0);

        readonly ulong _value;

        AvatarId(ulong value)
        {
            _value = value;
        }

        static public explicit operator AvatarId(ulong value)
        {
            return new AvatarId(value);
        }

        static public implicit operator ulong(AvatarId id)
        {
            return ReferenceEquals(id, null) ? 0 : id._value;
        }

        static public bool operator ==(AvatarId a, AvatarId b)
        {
            return (ulong)a == (ulong)b;
        }

        static public bool operator !=(AvatarId a, AvatarId b)
        {
            return (ulong)a != (ulong)b;
        }

        public override bool Equals(object obj)
        {
            AvatarId other = obj as AvatarId;
            return !ReferenceEquals(other, null) && other._value == _value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
