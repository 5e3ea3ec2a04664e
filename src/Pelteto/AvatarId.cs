using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Pelteto
{
    /// <summary>
    /// An avatar's (character's) id as the servers send it: a number in JSON, the bare number in URLs and form fields.
    /// 0 is no id; null counts as 0.
    /// </summary>
    [JsonConverter(typeof(AvatarId.Converter))]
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

        public class Converter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(AvatarId);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                return new AvatarId(Convert.ToUInt64(reader.Value, CultureInfo.InvariantCulture));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue((ulong)(AvatarId)value);
            }
        }
    }
}
