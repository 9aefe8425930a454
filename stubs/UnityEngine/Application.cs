// Stand-in for UnityEngine.Application and UnityEngine.SystemLanguage. Quit and OpenURL are recorded
// for the host (Host.QuitRequested, Host.OpenedUrls).
namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Spanish = 34,
	}

	public static class Application
	{
		public static bool isPlaying => true;

		public static SystemLanguage systemLanguage => SystemLanguage.English;

		public static int targetFrameRate { get; set; } = -1;

		public static void Quit()
		{
			Host.QuitRequested = true;
		}

		public static void OpenURL(string in_Url)
		{
			Host.OpenedUrls.Add(in_Url);
		}
	}
}
