// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Debug: Log writes a line to
// standard output, LogError one to standard error (and into EngineLoop.Errors).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            EngineLoop.Errors.Add(line);
            Console.Error.WriteLine("Error: " + line);
        }

        public static void Break() { }
    }
}
