/*
 * Converts objects to and from JSON, letting a type marked with JsonDeserializeAttribute read
 * itself with its own deserializer.
 */
using System;
using ADT;
using Newtonsoft.Json;

namespace IxvaTra
{
    /// <summary>
    /// JSON of public fields and properties ([NonSerialized] fields left out), through Newtonsoft.Json.
    /// </summary>
    public static class JsonHelper
    {
        public static string Serialize<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T Deserialize<T>(string text)
        {
            var attribute = (JsonDeserializeAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(JsonDeserializeAttribute));
            if (attribute != null)
            {
                // Made anew on each call, so the named type needs a parameterless constructor and
                // must convert to IJsonDeserializer<T>, else this line throws.
                var deserializer = (IJsonDeserializer<T>)Activator.CreateInstance(attribute.DeserializerType);
                return deserializer.Deserialize(text);
            }
            return JsonConvert.DeserializeObject<T>(text);
        }
    }
}
