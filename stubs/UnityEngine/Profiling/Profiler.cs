// Stand-in for the Unity engine's Profiler: memory figures come from the .NET garbage collector.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>Bytes currently allocated by this process's managed heap.</summary>
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
    }
}
