// Stand-in for UnityEngine.Profiling.Profiler: the managed memory figures, read from the .NET garbage collector.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);

        public static long GetMonoHeapSizeLong() => GC.GetGCMemoryInfo().HeapSizeBytes;
    }
}
