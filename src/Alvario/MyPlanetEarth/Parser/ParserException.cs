/*
 * An exception type that carries a message string for parser errors.
 */
using System;

namespace Alvario.MyPlanetEarth.Parser
{
    public class ParserException : Exception
    {

        public ParserException(string message) : base(message)
        {
        }

    }

}
