/*
 * Abstracts turning objects into text and reading typed objects or typed lists back from text or
 * streams.
 */
using System.Collections.Generic;
using System.IO;

namespace Alvario.Modules.ConfigModule
{
    public interface ISerializer
    {
        bool UseDeserializeList { get; }

        string Serialize(object obj);

        T DeSerialize<T>(string text);

        T DeSerialize<T>(Stream stream);

        List<T> DeSerializeList<T>(Stream stream);

        List<T> DeSerializeList<T>(string text);
    }
}
