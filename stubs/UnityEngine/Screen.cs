// Stand-in for Unity's Screen (UnityEngine), for running the game's scripts outside Unity.
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		LandscapeLeft = 3
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		/// <summary>
		/// Ignores fullscreen and applies the size at once here, where Unity switches at frame end.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		internal static void Reset()
		{
			SetResolution(1920, 1080, true);
			orientation = ScreenOrientation.LandscapeLeft;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
}
