/*
 * Thin wrappers over Json.NET's JsonConvert that read a JSON string into a typed object and write
 * any object back as JSON.
 */
using Newtonsoft.Json;

namespace Pelteto
{
    public static class JsonUtil
    {
        static public T fromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        static public string toJson(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
