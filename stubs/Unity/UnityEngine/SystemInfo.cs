// Stand-in for UnityEngine.SystemInfo: facts about this machine, a headless one (no graphics device).
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
            }
        }

        public static string deviceModel => Environment.MachineName;

        public static string operatingSystem => RuntimeInformation.OSDescription;

        public static string processorType
        {
            get
            {
                string line = File.Exists("/proc/cpuinfo")
                    ? File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("model name"))
                    : null;
                return line != null ? line.Substring(line.IndexOf(':') + 1).Trim() : RuntimeInformation.ProcessArchitecture.ToString();
            }
        }

        /// <summary>
        /// This stub always returns this fixed name, while Unity reports the actual graphics device
        /// and gives this name only when running without one.
        /// </summary>
        public static string graphicsDeviceName => "Null Device";
    }
}
