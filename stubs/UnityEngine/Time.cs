// Stand-in for UnityEngine.Time: simulated time that the host's player loop advances by a fixed frame time.
namespace UnityEngine
{
	public static class Time
	{
		internal static double g_Time;
		internal static double g_UnscaledTime;
		internal static double g_LevelLoadTime;
		internal static float g_DeltaTime = Host.FrameTime;
		internal static float g_UnscaledDeltaTime = Host.FrameTime;
		private static float g_TimeScale = 1f;
		private static int g_FrameCount;

		public static float deltaTime => g_DeltaTime;

		public static float unscaledDeltaTime => g_UnscaledDeltaTime;

		public static float time => (float)g_Time;

		public static float timeScale { get { return g_TimeScale; } set { g_TimeScale = value < 0f ? 0f : value; } }

		/// <summary>
		/// Unlike Unity's wall-clock value, this is the sum of simulated frame times and advances
		/// only in BeginFrame.
		/// </summary>
		public static float realtimeSinceStartup => (float)g_UnscaledTime;

		public static float timeSinceLevelLoad => (float)(g_Time - g_LevelLoadTime);

		public static int frameCount => g_FrameCount;

		internal static void BeginFrame(float in_FrameTime)
		{
			g_FrameCount++;
			g_UnscaledDeltaTime = in_FrameTime;
			g_DeltaTime = in_FrameTime * g_TimeScale;
			g_UnscaledTime += in_FrameTime;
			g_Time += g_DeltaTime;
		}

		internal static void Reset()
		{
			g_Time = 0;
			g_UnscaledTime = 0;
			g_LevelLoadTime = 0;
			g_TimeScale = 1f;
			g_FrameCount = 0;
			g_DeltaTime = Host.FrameTime;
			g_UnscaledDeltaTime = Host.FrameTime;
		}
	}
}
