using System.Collections.Generic;
using Newtonsoft.Json;

namespace eltaVex.Common.Utilities
{
    /// <summary>
    /// JSON text of the entities that the jobs post to and read from the services.
    /// </summary>
    public static class JSONHelper
    {
        public static string JsonSerializer<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T JsonDeserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string DictionaryToJson(Dictionary<string, string> dictionary)
        {
            return JsonConvert.SerializeObject(dictionary);
        }
    }
}
