// Part of the engine stand-in (Unity is not available here): Debug (log lines go to the host's output).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) => message == null ? "Null" : message.ToString();

		public static void Log(object message) => Host.Log(Text(message));
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Host.Log("Warning: " + Text(message));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Host.Log("Error: " + Text(message));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => Host.Log("Exception: " + exception);
		public static void LogException(Exception exception, Object context) => LogException(exception);
	}
}
