// Stand-in for the JsonFx.Json library (JsonReader/JsonWriter), written from the calls the game makes, handing on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrEmpty(value)) return default(T);
            return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
        }

        public static object Deserialize(string value, Type type)
        {
            if (string.IsNullOrEmpty(value)) return null;
            return JsonConvert.DeserializeObject(value, type ?? typeof(object), JsonFxSettings.Settings);
        }
    }

    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, JsonFxSettings.Settings);
        }
    }

    internal static class JsonFxSettings
    {
        // Enums are written by name and date-like strings stay strings, as JsonFx does.
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters = new List<JsonConverter> { new PlainValueConverter(), new StringEnumConverter() }
        };
    }

    /// <summary>
    /// Where the target is object or Dictionary&lt;string, object&gt;, gives plain CLR values as JsonFx
    /// does, not JTokens: Dictionary&lt;string, object&gt; for objects, object[] for arrays, string, bool,
    /// int (long when it does not fit, double for fractions) and null.
    /// </summary>
    internal class PlainValueConverter : JsonConverter
    {
        public override bool CanWrite { get { return false; } }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(object) || objectType == typeof(Dictionary<string, object>);
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object value = Plain(JToken.Load(reader));
            if (value != null && !objectType.IsInstanceOfType(value))
                throw new JsonSerializationException("Cannot read " + value.GetType().Name + " as " + objectType.Name);
            return value;
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        private static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = Plain(p.Value);
                    return dict;
                case JTokenType.Array:
                    JArray array = (JArray)token;
                    object[] items = new object[array.Count];
                    for (int i = 0; i < items.Length; i++) items[i] = Plain(array[i]);
                    return items;
                case JTokenType.Integer:
                    object n = ((JValue)token).Value;
                    if (n is long)
                    {
                        long l = (long)n;
                        if (l >= int.MinValue && l <= int.MaxValue) return (int)l;
                        return l;
                    }
                    return Convert.ToDouble(n, System.Globalization.CultureInfo.InvariantCulture);
                case JTokenType.Float:
                    return Convert.ToDouble(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture);
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.ToString();
            }
        }
    }
}
