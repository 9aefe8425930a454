using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Cutscene mode: letterbox bars, optionally without the HUD. While it is on, script sequences
	/// cannot be interrupted.
	/// </summary>
	public class CinemaModeController : PrivateSingleton<CinemaModeController>
	{
		[SerializeField]
		private GameObject m_LetterBox;

		private static bool g_IsEnabled;
		private static bool g_IsHUDHidden;

		public static void CinemaOn(bool in_HideHUD)
		{
			g_IsEnabled = true;
			if (in_HideHUD)
			{
				GameHUD.Hide();
				g_IsHUDHidden = true;
			}
			UpdateLetterBox();
		}

		public static void CinemaOff()
		{
			g_IsEnabled = false;
			if (g_IsHUDHidden)
			{
				GameHUD.Show();
				g_IsHUDHidden = false;
			}
			UpdateLetterBox();
		}

		public static bool IsEnabled()
		{
			return g_IsEnabled;
		}

		private static void UpdateLetterBox()
		{
			if (Instance != null && Instance.m_LetterBox != null)
			{
				Instance.m_LetterBox.SetActive(g_IsEnabled);
			}
		}
	}
}
