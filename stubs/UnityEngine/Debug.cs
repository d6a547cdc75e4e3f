// Stand-in for the Unity engine (UnityEngine.Debug): log lines to the console, raising Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum StackTraceLogType { None, ScriptOnly, Full }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return System.Environment.StackTrace; }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", context);
        }

        static void Write(LogType type, object message, Object context)
        {
            // Plain Log lines get an empty stack trace here, while Unity by default also hands a
            // script stack trace with Log messages to Application.logMessageReceived.
            Emit(type, message == null ? "Null" : message.ToString(), type == LogType.Log ? "" : System.Environment.StackTrace, context);
        }

        static void Emit(LogType type, string condition, string stackTrace, Object context)
        {
            Console.WriteLine(type + ": " + condition + (ReferenceEquals(context, null) ? "" : " [" + context.name + "]")
                + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
