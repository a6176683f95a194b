// Stand-in for Unity's Application (UnityEngine), for running the game's scripts outside Unity.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		static string dataFolder;

		public static string persistentDataPath
		{
			get
			{
				if (dataFolder == null)
					ReadDataFolder();
				return dataFolder;
			}
		}

		/// <summary>
		/// Always false here. Unity gives true when running inside the Editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Only logs the URL, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>
		/// Broadcasts OnApplicationQuit and sets a flag instead of ending the process.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.Broadcast("OnApplicationQuit", null);
			Engine.quitRequested = true;
		}

		[Obsolete("Use SceneManager.LoadSceneAsync")]
		public static AsyncOperation LoadLevelAsync(string name)
		{
			return SceneManagement.SceneManager.LoadSceneAsync(name);
		}

		internal static void ReadDataFolder()
		{
			dataFolder = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
			if (string.IsNullOrEmpty(dataFolder))
				dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin");
			Directory.CreateDirectory(dataFolder);
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null)
				handler(condition, stackTrace, type);
		}

		internal static void Reset()
		{
			ReadDataFolder();
			targetFrameRate = -1;
		}
	}
}
