using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// The in-level HUD; it sits on the HUD's root object, which Show and Hide switch.
	/// </summary>
	public class GameHUD : PrivateSingleton<GameHUD>
	{
		public static void Show()
		{
			if (Instance != null)
			{
				Instance.gameObject.SetActive(true);
			}
		}

		public static void Hide()
		{
			if (Instance != null)
			{
				Instance.gameObject.SetActive(false);
			}
		}
	}
}
