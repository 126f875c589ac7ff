// Stand-in for the Unity engine's API: UnityEngine.Debug (Log to standard output, warnings and errors to standard error).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.Error.WriteLine(Text(message)); }
        public static void LogError(object message) { Console.Error.WriteLine(Text(message)); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }
}
