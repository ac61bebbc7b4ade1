/*
 * Carries a message that console code catches and writes to the log as an error line.
 */
using System;

namespace Alvario.MyPlanetEarth.Console
{
    public class DeveloperConsoleException : Exception
    {
        public DeveloperConsoleException(string message) : base(message)
        {
            
        }
    }
}
