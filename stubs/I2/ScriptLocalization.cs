// Stands in for the ScriptLocalization class that I2 Localization generates into a project: one
// property per term the scripts use, grouped by category.
namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static class LevelPacks
		{
			public static string UnlockLevelPack { get { return LocalizationManager.GetTermTranslation("LevelPacks/UnlockLevelPack"); } }
		}

		public static class LoadingScreen
		{
			public static string Loading { get { return LocalizationManager.GetTermTranslation("LoadingScreen/Loading"); } }
		}

		public static class Menu_Shop
		{
			public static string Units { get { return LocalizationManager.GetTermTranslation("Menu_Shop/Units"); } }
		}

		public static class ModalDlg_ExitGame
		{
			public static string Message { get { return LocalizationManager.GetTermTranslation("ModalDlg_ExitGame/Message"); } }
		}

		public static class ModalDlg_InsufficientHoneyDew
		{
			public static string Message { get { return LocalizationManager.GetTermTranslation("ModalDlg_InsufficientHoneyDew/Message"); } }
		}

		public static class ModalDlg_RestartLevel
		{
			public static string Message { get { return LocalizationManager.GetTermTranslation("ModalDlg_RestartLevel/Message"); } }
		}

		public static class ModalDlg_ReturnToMenu
		{
			public static string Message { get { return LocalizationManager.GetTermTranslation("ModalDlg_ReturnToMenu/Message"); } }
		}
	}
}
