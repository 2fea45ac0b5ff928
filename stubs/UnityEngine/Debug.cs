// Stand-in for the Unity engine's Debug: log messages go to the console (errors to standard error).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(Text(message));
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + Text(message));
        }

        /// <summary>Unity prints a null message as "Null".</summary>
        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
