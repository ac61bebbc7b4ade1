/*
 * Runs a lazily created, process-wide developer console that keeps its whole output as one
 * rich-text string and notifies listeners on every change. Setup works in debug builds only and
 * loads the console and statistics prefabs. Once the console UI is instantiated, it is handed this
 * instance, the log is cleared and a greeting is written. Execute echoes and records the input,
 * passes it to ConsoleActionParser and runs the resulting action, turning
 * DeveloperConsoleException into red log lines.
 */
using System;
using JaldaVex;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Console
{
    public class DeveloperConsole
    {
        private static DeveloperConsole _instance;

        private ConsoleUI _consoleUI;
        /// <summary>
        /// Null until ClearLog runs in the console prefab's load callback; WriteLine calls EndsWith
        /// on it, so lines are written only after that point.
        /// </summary>
        private string _log;

        public event Action<string> OnLogChanged;

        private DeveloperConsoleInputStack _inputStack = new DeveloperConsoleInputStack();

        public string Log
        {
            get { return _log; }
            // Listeners receive the full accumulated log, not just the appended part.
            set { _log = value; OnLogChanged?.Invoke(_log); }
        }

        public DeveloperConsoleInputStack InputStack
        {
            get { return _inputStack; }
        }

        private ConsoleDebugFlags _debugFlags = new ConsoleDebugFlags();
        public ConsoleDebugFlags DebugFlags
        {
            get { return _debugFlags; }
        }

        public static DeveloperConsole Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DeveloperConsole();
                }

                return _instance;
            }
        }

        public void Setup()
        {
            if (!Debug.isDebugBuild) return;

            // Both loads complete asynchronously and independently; _consoleUI stays null until
            // the first callback runs, which is why ToggleUI checks it.
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/DeveloperTools/ConsoleUI.prefab").OnDone += (x) =>
            {
                _consoleUI = GameObject.Instantiate(x.Asset).GetComponent<ConsoleUI>();
                _consoleUI.Setup(this);

                ClearLog();
                WriteLine($"MPE Console ready. Type help to display a list of available commands.");
            };
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/DeveloperTools/DeveloperStatisticsUI.prefab").OnDone += (x) =>
            {
                GameObject.Instantiate(x.Asset);
            };
        }

        public void ToggleUI()
        {
            if (_consoleUI == null) return;
            _consoleUI.Toggle();
        }

        public void WriteLine(string input, DeveloperConsoleLogLevel logLevel = DeveloperConsoleLogLevel.INFO)
        {
            if (string.IsNullOrEmpty(input)) return;

            string result = "";

            // Starts a new line when the previous text did not end with one; an empty log also
            // fails EndsWith, so the first entry after ClearLog begins with "\n".
            if (!_log.EndsWith("\n")) result += "\n";
            result += GetTimeStamp() + " ";
            result += FormatLogLevel(input, logLevel) + "\n";

            Log += result;
        }

        public void Write(string input, DeveloperConsoleLogLevel logLevel = DeveloperConsoleLogLevel.INFO)
        {
            if (string.IsNullOrEmpty(input)) return;

            // Each line gets its own timestamp; blank segments, such as the one after a trailing
            // "\n", are dropped by WriteLine's empty check.
            string[] comp = input.Split('\n');
            foreach (string line in comp)
                WriteLine(line, logLevel);
        }

        public void ClearLog()
        {
            Log = "";
        }

        public void Execute(string input)
        {
            LogUserInput(input);

            try
            {
                ConsoleAction action = ConsoleActionParser.ParseAction(input);

                // A null action from the parser is ignored; only DeveloperConsoleException is
                // caught, so any other exception reaches the caller.
                if (action != null) action.Execute();
            }
            catch (DeveloperConsoleException e)
            {
                WriteLine(e.Message, DeveloperConsoleLogLevel.ERROR);
            }
        }

        private string GetTimeStamp()
        {
            DateTime time = DateTime.Now;
            // At 14:05 this yields "<alpha=#66>[14:05]</color>", a dimmed hour:minute stamp
            // without seconds.
            return "<alpha=#66>[" + time.ToString("HH:mm") + "]</color>";
        }

        private string FormatLogLevel(string input, DeveloperConsoleLogLevel logLevel)
        {
            switch (logLevel)
            {
                case DeveloperConsoleLogLevel.INFO:
                    return input;

                case DeveloperConsoleLogLevel.USER_INPUT:
                    return "<b><color=#00FFFF>" + input + "</color></b>";

                case DeveloperConsoleLogLevel.ERROR:
                    return "<color=\"red\">" + input + "</color>";

                case DeveloperConsoleLogLevel.ACTION:
                    return "<color=\"yellow\">" + input + "</color>";
            }

            // Reached for any level not handled above; concatenating null in WriteLine leaves an
            // empty message after the timestamp.
            return null;
        }

        private void LogUserInput(string input)
        {
            WriteLine(input, DeveloperConsoleLogLevel.USER_INPUT);
            // The input is stored before parsing, so commands that fail can still be recalled.
            _inputStack.Add(input);
        }
    }
}
