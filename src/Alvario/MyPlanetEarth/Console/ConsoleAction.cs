/*
 * Abstract base for developer console commands. Each subclass receives the tokens that follow the
 * command word and implements Execute and GetManual. The helpers here throw
 * DeveloperConsoleException for bad input or when no scenario is running, and the shown subclasses
 * catch that exception in Execute and print it as an ERROR line.
 */
using System;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Console
{
    public abstract class ConsoleAction
    {
        /// <summary>
        /// This is null when the action is built through ConsoleActionParser.GetManual, which
        /// passes no arguments, so subclasses check for null before reading it.
        /// </summary>
        protected List<string> _arguments;

        public ConsoleAction(List<string> arguments)
        {
            _arguments = arguments;
        }

        public abstract void Execute();

        public abstract string GetManual();

        protected T ConvertArgument<T>(string argument)
        {
            try
            {
                // Example: "5" converted to int gives 5, while "abc" makes ChangeType throw; that
                // failure is rethrown below with the expected type in the message.
                return (T)Convert.ChangeType(argument, typeof(T));
            }
            catch (Exception)
            {
                throw new DeveloperConsoleException("Invalid Type, " + typeof(T) + " expected");
            }
        }

        protected bool CheckArgumentFlag(string argument, string other)
        {
            return argument.Equals(other);
        }

        protected void WriteRequiresArgumentError(string argument)
        {
            // Despite its name, this throws rather than writes. The caller's catch block turns the
            // exception into the printed error.
            throw new DeveloperConsoleException("Requires argument: <" + argument + ">");
        }

        protected void CheckRunningScenario()
        {
            if (GameManager.Instance.CurrentScenario == null)
            {
                throw new DeveloperConsoleException("Requires a running scenario.");
            }
        }
    }
}
