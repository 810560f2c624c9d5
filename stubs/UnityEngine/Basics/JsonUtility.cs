// Engine stand-in: UnityEngine.JsonUtility (public fields only, handed on to Newtonsoft.Json).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        class FieldsOnly : DefaultContractResolver
        {
            /// <summary>
            /// Private [SerializeField] fields are never filled here, unlike Unity's JsonUtility.
            /// </summary>
            protected override IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization).Where(p => type.GetField(p.UnderlyingName, BindingFlags.Public | BindingFlags.Instance) != null).ToList();
            }
        }
    }
}
