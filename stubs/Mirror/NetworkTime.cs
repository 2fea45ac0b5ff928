// Stand-in for Mirror's NetworkTime and LogFilter.
using System.Diagnostics;

namespace Mirror
{
    public static class NetworkTime
    {
        static readonly Stopwatch stopwatch = Stopwatch.StartNew();

        /// <summary>
        /// Seconds on the server's clock. A host is its own server, so this is its local clock;
        /// a plain client never connects here, so it has no other clock to follow.
        /// </summary>
        public static double time
        {
            get { return stopwatch.Elapsed.TotalSeconds; }
        }
    }

    public static class LogFilter
    {
        /// <summary>Turns on Mirror's verbose logging.</summary>
        public static bool Debug = false;
    }
}
