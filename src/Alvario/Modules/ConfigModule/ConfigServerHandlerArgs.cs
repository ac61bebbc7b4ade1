using System;
using UnityEngine;

namespace Alvario.Modules.ConfigModule
{
    /// <summary>
    /// Handler args for ConfigDownloadHandler
    /// </summary>
    public class ConfigServerHandlerArgs : EventArgs
    {
        /// <summary>
        /// The reasons for the download failure.
        /// </summary>
        public ServerFailReasons Reasons;
        /// <summary>
        /// Set to false in the case of an error.
        /// </summary>
        public bool Success;
        /// <summary>
        /// The repsonse from the config server.
        /// </summary>
        public string Response;
        /// <summary>
        /// The type of file downloaded.
        /// </summary>
        public DownloadType File;
    }
}
