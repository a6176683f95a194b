// Stand-in for Unity's Time (UnityEngine), for running the game's scripts outside Unity.
namespace UnityEngine
{
	public class Time
	{
		// Clocks are summed in double, as Unity does, so that n frames of 1/n seconds make a whole second.
		internal static double m_Time, m_FixedTime, m_Realtime, m_LevelLoadTime;

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)m_Time; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get { return (float)m_Realtime; } }
		public static float timeSinceLevelLoad { get { return (float)(m_Time - m_LevelLoadTime); } }
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			m_Time = m_FixedTime = m_Realtime = m_LevelLoadTime = 0;
			deltaTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
