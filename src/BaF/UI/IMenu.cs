/*
 * MenuID gives each menu screen a fixed number, with NONE as 0; IMenu is the contract a menu
 * implements: enter, exit and per-update hooks, its ID, and flags telling whether it joins the
 * history and whether it is exclusive.
 */
namespace DorneBex.BaF.UI
{
    public enum MenuID
    {
        NONE = 0,
        MainMenu = 1,
        Pause = 2,
        LoadingScreen = 3,
        LevelSelection = 4,
        Research = 5,
        PurchaseLockpicks = 6,
        Shop = 7,
        Settings = 8,
        LevelEvaluation = 9,
        Credits = 10,
        BeeContinued = 11,
        LevelPreview = 12,
        PurchaseLevelPack = 13,
        Help = 14,
        TowerHelp = 15,
        EnemyHelp = 16,
        PrivacyPolicy = 17
    }

    public interface IMenu 
	{
        bool IsHistoryEnabled();
        void OnEnter();
        void OnExit();
        void OnUpdate();
        MenuID GetID();
        bool IsExclusive();
    }
}
