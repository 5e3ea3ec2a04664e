// Stand-in for Code Stage Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): lets Newtonsoft.Json
// read and write an obscured value as its plain value.
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal interface IObscuredValue
    {
        object PlainValue { get; }
    }

    public sealed class ObscuredJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(IObscuredValue).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            => serializer.Serialize(writer, ((IObscuredValue)value)?.PlainValue);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            MethodInfo fromPlain = objectType.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .First(m => m.Name == "op_Implicit" && m.ReturnType == objectType);
            object plain = serializer.Deserialize(reader, fromPlain.GetParameters()[0].ParameterType);
            return plain == null ? null : fromPlain.Invoke(null, new[] { plain });
        }
    }
}
