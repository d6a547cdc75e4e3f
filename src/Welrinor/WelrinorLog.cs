using System;
using UnityEngine;

namespace Welrinor {
    /// <summary>
    /// Game log over UnityEngine.Debug; messages below the set level are dropped. Errors always pass.
    /// </summary>
    public class WelrinorLog {
        public enum LoggingLevel {
            DEBUG,
            INFO,
            WARNING,
            ERROR
        }

        static LoggingLevel level = LoggingLevel.DEBUG;

        public static void SetLoggingLevel(LoggingLevel logging) {
            level = logging;
        }

        public static void Dbg(object message) {
            if (level <= LoggingLevel.DEBUG) {
                Debug.Log(message);
            }
        }

        public static void Info(object message) {
            if (level <= LoggingLevel.INFO) {
                Debug.Log(message);
            }
        }

        public static void Warn(object message, UnityEngine.Object context = null) {
            if (level <= LoggingLevel.WARNING) {
                Debug.LogWarning(message);
            }
        }

        public static void Error(object message, UnityEngine.Object context = null) {
            Debug.LogError(message);
        }

        public static void Exception(Exception e, UnityEngine.Object context = null) {
            Debug.LogError(e);
        }
    }
}

/// <summary>
/// The same log for files that name WelrinorLog without importing Welrinor.
/// </summary>
public class WelrinorLog : Welrinor.WelrinorLog {
}
