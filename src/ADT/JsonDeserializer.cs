using System;

namespace ADT
{
    /// <summary>
    /// Names the IJsonDeserializer that reads the marked class instead of plain field mapping.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class JsonDeserializeAttribute : Attribute
    {
        public Type DeserializerType { get; private set; }

        public JsonDeserializeAttribute(Type deserializerType)
        {
            DeserializerType = deserializerType;
        }
    }

    public interface IJsonDeserializer<T>
    {
        T Deserialize(string content);
    }
}
