using System;

namespace Alvario.Modules.ConfigModule
{
    /// <summary>
    /// Handler args for writing a config sheet
    /// </summary>
    public class ConfigWritingHandlerArgs : EventArgs
    {
        /// <summary>
        /// Set to True if the sheet could be written.
        /// </summary>
        public bool Success;
        /// <summary>
        /// The reason why the sheet could not be written.
        /// </summary>
        public WritingConfigFailReasons Reasons;
    }
}
