// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute: a marker for renamed serialized fields.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
    }
}
