/*
 * An ISerializer backed by Unity's JsonUtility that handles single objects given as JSON strings.
 * UseDeserializeList returns false. Both list methods throw NotImplementedException, and stream
 * deserialization throws NotSupportedException.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Alvario.Modules.ConfigModule
{

    public class UnitySerializer : ISerializer
    {
        /// <inheritdoc cref="ISerializer.UseDeserializeList" />
        public bool UseDeserializeList => false;

        /// <inheritdoc cref="ISerializer.Serialize" />
        public string Serialize(object obj)
        {
            // JsonUtility writes the public and [SerializeField] fields of serializable types; it
            // does not write properties or dictionaries.
            return JsonUtility.ToJson(obj);
        }

        /// <inheritdoc cref="ISerializer.DeSerialize(string)" />
        public T DeSerialize<T>(string text)
        {
            // FromJson needs a JSON object at the top level, so a bare JSON array cannot be read
            // directly.
            return JsonUtility.FromJson<T>(text);
        }

        /// <inheritdoc cref="ISerializer.DeSerializeList(stream)" />
        public List<T> DeSerializeList<T>(Stream stream)
        {
            throw new System.NotImplementedException();
        }

        /// <inheritdoc cref="ISerializer.DeSerializeList(string)" />
        public List<T> DeSerializeList<T>(string text)
        {
            throw new System.NotImplementedException();
        }

        /// <inheritdoc cref="ISerializer.DeSerialize" />
        public T DeSerialize<T>(Stream stream)
        {
            throw new System.NotSupportedException("Stream reading not supported in unity serializer");
        }
    }

}
