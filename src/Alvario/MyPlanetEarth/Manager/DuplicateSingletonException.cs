/*
 * Exception thrown on an attempt to create a second instance of a singleton MonoBehaviour.
 */
using System;

namespace Alvario.MyPlanetEarth.Manager
{
    public class DuplicateSingletonException : Exception
    {
        private const string EXCEPTION_MESSAGE = "Attempt to create duplicate singleton-MonoBehaviour.";

        public DuplicateSingletonException() : base(EXCEPTION_MESSAGE)
        {
        }
    }
}
