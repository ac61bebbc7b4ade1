/*
 * Custom exception type that can be built with a message or without one.
 */
using System;

namespace Alvario.Modules.ConfigModule
{
    public class ConfigException : Exception
    {
        public ConfigException(string message) : base(message)
        {
        }

        public ConfigException()
        {
        }
    }
}
