// Stands in for BestHTTP.JSON.Json (BestHTTP Pro plug-in) over Newtonsoft.Json: JSON text to plain values.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BestHTTP.JSON
{
    public static class Json
    {
        /// <summary>
        /// Object -> Dictionary&lt;string,object&gt;, array -> List&lt;object&gt;, string -> string, number -> double,
        /// true/false -> bool, null -> null. Text that is not JSON gives null.
        /// </summary>
        public static object Decode(string json)
        {
            try
            {
                var token = JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                return token == null ? null : Plain(token);
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array:
                    return token.Select(Plain).ToList();
                case JTokenType.Integer:
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                    return null;
                default:
                    return token.ToString();
            }
        }
    }
}
