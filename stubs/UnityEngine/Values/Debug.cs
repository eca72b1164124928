// Stand-in for UnityEngine's Debug: log lines stamped with the game time, printed and kept for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        internal static List<string> Lines = new List<string>();
        internal static bool Echo = true;

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("WARNING: ", message);
        public static void LogError(object message) => Write("ERROR: ", message);
        public static void LogException(Exception exception) => Write("ERROR: ", exception);

        private static void Write(string level, object message)
        {
            // Unlike Unity, each line is stamped with the game time and level and kept in Lines.
            string line = $"[{Time.time,8:F2}] {level}{message}";
            lock (Lines)
            {
                Lines.Add(line);
            }
            if (Echo)
            {
                Console.WriteLine(line);
            }
        }
    }
}
