/*
 * Json.NET calls CanConvert to pick this converter for the two id types, then ReadJson or
 * WriteJson to map between them and an unsigned 64-bit number.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Pelteto
{
    /// <summary>
    /// Reads an AccountId or AvatarId from a JSON number or string and writes it as a number.
    /// </summary>
    public class IdJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(AccountId) || objectType == typeof(AvatarId);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // Convert.ToUInt64 takes a number token or a numeric string, e.g. "42" gives 42; a
            // negative or non-numeric value throws.
            ulong value = Convert.ToUInt64(reader.Value, CultureInfo.InvariantCulture);
            return objectType == typeof(AccountId) ? (object)(AccountId)value : (AvatarId)value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Anything that is not an AccountId is cast as an AvatarId.
            writer.WriteValue(value is AccountId ? (ulong)(AccountId)value : (ulong)(AvatarId)value);
        }
    }
}
