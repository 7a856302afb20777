// Stand-in for Unity's UnityEngine.Debug: log lines go to standard output; lines drawn are not shown; the program
// is a development build (isDebugBuild) unless a test says otherwise.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get; set; } = true;

		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { EngineLoop.LogException(exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
