// Stand-in for UnityEngine.Screen: a fixed 1920x1080 screen at 96 dpi.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1920;

		public static int height => 1080;

		public static float dpi => 96f;

		public static int sleepTimeout { get; set; }
	}
}
