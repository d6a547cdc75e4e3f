/*
 * Singleton type built on WelrinorSingleton that adds no members of its own.
 */
using Welrinor;

public class CrashReporter : WelrinorSingleton<CrashReporter> {
}
