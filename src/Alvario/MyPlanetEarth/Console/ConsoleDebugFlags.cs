/*
 * Holds named on/off debug switches for the developer console in a string-keyed dictionary, where
 * a mode that was never set reads as off. ValidateMode only checks a name against the five known
 * mode constants, while SetFlag and ToggleFlag store any string, so callers check names with
 * ValidateMode first.
 */
using System;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Manager;


namespace Alvario.MyPlanetEarth.Console
{
    public class ConsoleDebugFlags
    {
        private readonly Dictionary<string, bool> _flags = new Dictionary<string, bool>();

        public const string DEBUG_CONSUMER_REQUESTS = "CONSUMER_REQUESTS";
        public const string DEBUG_GODMODE = "GODMODE";
        public const string DEBUG_RESOURCE_BUILDINGS = "RESOURCE_BUILDINGS";
        public const string DEBUG_MARKET_HALL = "MARKET_HALL";
        public const string DEBUG_REFORESTATION = "REFORESTATION";

        public void SetFlag(string mode, bool value)
        {
            _flags[mode] = value;
        }

        public void ToggleFlag(string mode)
        {
            // An unset mode reads false through HasFlag, so its first toggle stores true.
            _flags[mode] = !HasFlag(mode);
        }

        public bool HasFlag(string mode)
        {
            if (!_flags.ContainsKey(mode))
                return false;
            else
                return _flags[mode];
        }

        public bool ValidateMode(string mode)
        {
            // Exact, case-sensitive comparison: "godmode" is rejected while "GODMODE" passes.
            if (mode == DEBUG_CONSUMER_REQUESTS || mode == DEBUG_RESOURCE_BUILDINGS ||
                mode == DEBUG_MARKET_HALL || mode == DEBUG_REFORESTATION || mode == DEBUG_GODMODE)
                return true;
            else
                return false;
        }
    }
}
