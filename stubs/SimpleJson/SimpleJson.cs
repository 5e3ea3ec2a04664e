// Stand-in for the SimpleJson library (SimpleJson.SimpleJson, JsonObject, JsonArray), over Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJson
{
    // A JSON object; ToString gives its JSON text.
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString() => JsonConvert.SerializeObject(this);
    }

    // A JSON array; ToString gives its JSON text.
    public class JsonArray : List<object>
    {
        public override string ToString() => JsonConvert.SerializeObject(this);
    }

    public static class SimpleJson
    {
        // Objects come back as JsonObject, arrays as JsonArray, whole numbers as long, others as double.
        public static object DeserializeObject(string json)
        {
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return FromToken(JToken.ReadFrom(reader));
        }

        static object FromToken(JToken token)
        {
            switch (token)
            {
                case JObject obj:
                    var result = new JsonObject();
                    foreach (var property in obj.Properties())
                        result[property.Name] = FromToken(property.Value);
                    return result;
                case JArray array:
                    var list = new JsonArray();
                    foreach (var item in array)
                        list.Add(FromToken(item));
                    return list;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
