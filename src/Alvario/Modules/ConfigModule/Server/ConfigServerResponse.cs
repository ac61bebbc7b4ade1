using System;
using UnityEngine;

namespace Alvario.Modules.ConfigModule.Server
{
    /// <summary>
    /// Models the immediate response of the config server call, which is a json with a version and one or more files.
    /// </summary>
    [Serializable]
    public class ConfigServerResponse
    {
        [SerializeField] public string configVersion;
        [SerializeField] public ConfigServerFile[] configs;

        /// <summary>
        /// A single file returned by the config server
        /// </summary>
        [Serializable]
        public class ConfigServerFile
        {
            [SerializeField] public string Name;
            [SerializeField] public string Content;
        }
    }
}
