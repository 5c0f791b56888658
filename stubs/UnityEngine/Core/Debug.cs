// Stand-in for the Unity engine API (not the engine): Debug (writes to the console).
using System;

namespace UnityEngine
{
    public class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
