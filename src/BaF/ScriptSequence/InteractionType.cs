/*
 * Lists the player interactions a script sequence can refer to, from moving bees and opening hex
 * menus to camera gestures and starting a wave.
 */
namespace DorneBex.BaF.ScriptSequence
{
	////////////////////////////////////////////////////////////////////////////////
	//
	public enum InteractionType
	{
		MoveBee,
		OpenTowerHexmenu,
		OpenHiveHexmenu,
		OpenBuildHexmenu,
		BuildTower,
		CloseHexMenu,
		BuildBee,
		UpdateTower,
		UpgradeTower,
		ScorpionButton,
		SellButton,
		DungBeetleButton,
		BlackNinjaWaspButton,
		CameraDrag,
		CameraZoom,
		CloseTowerUpgradeMenu,
        UnlockTowerUpgrade,
        SkipResearch,
		StartWave,
		MoveMarkedBee
	}
}
