using System;

namespace Alvario.Modules.ConfigModule
{
    /// <summary>
    /// Handler args for ConfigLoadingHandler
    /// </summary>
    public class ConfigLoadingHandlerArgs : EventArgs
    {
        /// <summary>
        /// Set to True if sheet could be loaded OR into cache (not available with json serializer!).
        /// </summary>
        public bool Success;
        /// <summary>
        /// The reason why the sheet could not be loaded.
        /// </summary>
        public LoadingConfigFailReasons Reasons;
    }
}
