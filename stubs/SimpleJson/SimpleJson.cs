// Replacement for the parts of the SimpleJson source library that the mod calls (its JsonArray.cs
// ships in src/SimpleJson): the JSON work is handed to Newtonsoft.Json.
namespace SimpleJson
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public static class SimpleJson
    {
        public static string SerializeObject(object json)
        {
            return JsonConvert.SerializeObject(json);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    /// <summary>
    /// A JSON object built key by key; ToString gives its JSON.
    /// </summary>
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return SimpleJson.SerializeObject(this);
        }
    }
}
