/*
 * Unity-serializable record of a cached file, holding a name, a path and an integer creation
 * value.
 */
using System;
using UnityEngine;

namespace Alvario.Modules.ConfigModule
{
    [Serializable]
    public class CachedFile
    {
        [SerializeField] public string Name;
        [SerializeField] public string Path;
        [SerializeField] public int Creation;
    }
}
