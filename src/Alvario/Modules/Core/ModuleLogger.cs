/*
 * Writes messages tagged with a module to the Unity console. Each message starts with the module's
 * runtime type name in bold colored rich text, followed by the message in italics and quotes. Each
 * method checks the shared LogLevel threshold, so lowering it silences plain logs first, then
 * warnings, then errors.
 */
using UnityEngine;

namespace Alvario.Modules.Core
{
    public static class ModuleLogger
    {
        public static int LogLevel = 3; // 2 - Warning + Error, 1 - Error, 0 - None

        public static void Log(IModule module, string msg)
        {
            // Plain logs need level 3, which is the default.
            if (LogLevel < 3) return;

            var classIden = "[" + module.GetType().Name + "]";

            Debug.Log(
                $@"<color=#ffee11><b> {classIden} </b></color> - <i>""{msg}""</i>");
        }

        public static void LogWarning(IModule module, string msg)
        {
            if (LogLevel < 2) return;

            var classIden = "[" + module.GetType().Name + "]";

            Debug.LogWarning(
                $@"<color=#ffa500><b> {classIden} </b></color> - <i>""{msg}""</i>");
        }

        public static void LogError(IModule module, string msg)
        {
            if (LogLevel < 1) return;

            var classIden = "[" + module.GetType().Name + "]";

            Debug.LogError(
                $@"<color=#f23452><b> {classIden} </b></color> - <i>""{msg}""</i>");
        }
    }
}
