// Stand-in for UnityEngine.Debug: one short line per message on standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object in_Message)
		{
			Write("Log", in_Message);
		}

		public static void LogWarning(object in_Message)
		{
			Write("Warning", in_Message);
		}

		public static void LogError(object in_Message)
		{
			Write("Error", in_Message);
		}

		private static void Write(string in_Kind, object in_Message)
		{
			if (Host.LogToConsole)
			{
				Console.Error.WriteLine("[" + in_Kind + "] " + in_Message);
			}
		}
	}
}
