// Stand-in for Unity's engine (UnityEngine): Debug. Messages go to the console; errors are also kept in
// EngineHost.Errors. Drawing is a no-op (no renderer). Not Unity's code.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Text(message)); }

        public static void LogError(object message)
        {
            string text = Text(message);
            EngineHost.Errors.Add(text);
            Console.Out.WriteLine("Error: " + text);
        }

        internal static void LogException(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            LogError(e.ToString());
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
