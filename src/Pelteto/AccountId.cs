/*
 * Wraps an account id in a reference type that compares by value and converts to and from ulong
 * and long. A null reference reads as 0, so it equals invalid under == and !=. The JSON converter
 * attribute handles serialization, and ToString gives the bare digits.
 */
using System.Globalization;
using Newtonsoft.Json;

namespace Pelteto
{
    /// <summary>
    /// An account's id as the servers send it: a number in JSON, the bare number in URLs and form fields.
    /// 0 is no id; null counts as 0.
    /// </summary>
    [JsonConverter(typeof(IdJsonConverter))]
    public class AccountId
    {
        static public readonly AccountId invalid = new AccountId(0);

        readonly ulong _value;

        AccountId(ulong value)
        {
            _value = value;
        }

        static public explicit operator AccountId(ulong value)
        {
            return new AccountId(value);
        }

        static public implicit operator ulong(AccountId id)
        {
            // Because null converts to 0, every comparison through the operators treats a null id
            // and the 0 id as equal.
            return ReferenceEquals(id, null) ? 0 : id._value;
        }

        static public explicit operator AccountId(long value)
        {
            // The conversion is a plain bit cast, so -1 becomes ulong.MaxValue.
            return new AccountId((ulong)value);
        }

        static public explicit operator long(AccountId id)
        {
            return (long)(ulong)id;
        }

        static public bool operator ==(AccountId a, AccountId b)
        {
            return (ulong)a == (ulong)b;
        }

        static public bool operator !=(AccountId a, AccountId b)
        {
            return (ulong)a != (ulong)b;
        }

        public override bool Equals(object obj)
        {
            AccountId other = obj as AccountId;
            // Unlike ==, a null argument here is never equal.
            return !ReferenceEquals(other, null) && other._value == _value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            // The invariant culture keeps the digits free of culture-specific formatting.
            return _value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
