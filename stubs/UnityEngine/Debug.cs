// Stand-in for Unity's Debug (UnityEngine), for running the game's scripts outside Unity.
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogException(Exception exception) { LogException(exception, null); }

		/// <summary>
		/// The context object is ignored here. Unity uses it to link the logged message to that
		/// object.
		/// </summary>
		public static void LogException(Exception exception, Object context)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, stackTrace ?? "", type);
		}
	}
}
