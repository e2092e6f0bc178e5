// Stand-in for the Unity engine: Debug, writing the log to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static Debug() { CodePages.Register(); }
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
		/// <summary>
		/// The context object is ignored here; Unity links the message to it.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}
}
