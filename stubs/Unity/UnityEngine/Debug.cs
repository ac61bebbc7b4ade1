// Stand-in for UnityEngine.Debug: log lines to standard output (errors to standard error); a release build unless MPE_DEVELOPMENT_BUILD=1 (Unity's "Development Build" option).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild => Environment.GetEnvironmentVariable("MPE_DEVELOPMENT_BUILD") == "1";

        public static void Log(object message) => Console.Out.WriteLine(message);

        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void LogError(object message, Object context) => Console.Error.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
