// Stand-in for UnityEngine.ResourceManagement.ResourceLocations and ResourceProviders: asset locations and loaded scenes.
using System;

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string PrimaryKey { get; }

        Type ResourceType { get; }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        public SceneManagement.Scene Scene { get; internal set; }
    }
}
