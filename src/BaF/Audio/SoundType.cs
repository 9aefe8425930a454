/*
 * Names the sound and music cues the game can request, each with an explicit integer, grouped by
 * prefix into number ranges: Game_ gameplay events, Weapon_, Enemy_, UI_ and Music_. Callers pass
 * a member to AudioManager.PlaySound, as WorkerBee does for hits, caging, healing and infection.
 */
namespace DorneBex.BaF.Audio
{
    public enum SoundType
    {
        /// <summary>
        /// None = 0 is the value any SoundType field holds before it is set.
        /// </summary>
        None = 0,

        Game_LevelLost = 1,
        Game_LevelWon = 2,
        
        Game_WaveStarted = 50,
        Game_WaveDefeated = 51,

        Game_HarvestNectar = 100,
        Game_HarvestPollen = 101,
        Game_HarvestWater = 102,
        Game_HarvestHoneyDew = 103,

        Game_PollinateField = 120,
        Game_PollinateField_Flight = 121,

        Game_ResourceDrop = 150,
        Game_ResourceDropCollect = 151,

        Game_DungBallRoll = 200,
        Game_DungBallSelect = 201,
        Game_DungBallCrash = 202,
        /// <summary>
        /// Values inside a group need not be consecutive; 203 and 204 are skipped here, so casting
        /// either integer gives no named member.
        /// </summary>
        Game_DungBallHit = 205,
        Game_DungBallKill = 206,

        Game_NinjaWasp = 210,
        Game_NinjaWasp_Start = 211,
		Game_NinjaWasp_Hit = 212,
		Game_NinjaWasp_End = 213,

		Game_TowerBuilt = 250, 
        Game_TowerActivate = 251,
        Game_TowerDeactivate = 252,
        Game_TowerLevelUp = 260, 
        Game_TowerUpgrade = 270,

        Game_BoostStart = 300,
        Game_BoostEnd = 301,

        Game_HiveHit = 350,

        Game_BeeSelect = 400,
        Game_BeeRelease = 410,
        Game_BeeReleaseFail = 420,
        Game_BeeHit = 430,

        Game_BeeCaged = 450,
        Game_BeeCageFreed = 460,

		Game_BeeCreated = 500,

        Game_BeeInfected = 540,
        Game_BeeHealed = 550,

        Game_Factory_ConstructionStep = 600,
        Game_Factory_ConstructionComplete = 610,
		Game_Factory_Active = 620,

        Game_PesticidePlane_Motor = 650,
        Game_PesticidePlane_Spray = 660,

        Weapon_Stinger_Shot = 1000,

        Weapon_HeavyStinger_Shot = 1050,
        
        Weapon_Gas_Shot = 1100,

        Weapon_Mine_Shot = 1150,
        Weapon_MineExplode = 1200,
        
        Weapon_Large_Explosion = 1300,

        Weapon_Shell_Flight = 1340,
        Weapon_Shell_Explosion = 1350,

        Weapon_Stun = 1360,
        
        Enemy_Flea = 2000,

        /// <summary>
        /// Every member has an explicit value, so listing order has no effect: Enemy_Death keeps
        /// 2900 even though it sits above Enemy_Ignite at 2500.
        /// </summary>
        Enemy_Death = 2900,

        Enemy_Ignite = 2500,
        Enemy_Burn = 2550,

        UI_HexMenu_Open = 3000,
        UI_HexMenu_Open_Small = 3001,
        UI_HexMenu_Close = 3005,
		UI_HexMenu_ButtonClick = 3006,

        UI_SlideOpen = 3050,
        UI_SlideClose = 3051,

        UI_SingleTick = 3100,

		UI_NPC_Voice = 3200,

		UI_DialogOpen = 3500,

        UI_MenuOpen = 3550,
        UI_MenuClose = 3560,

        UI_ButtonClick = 3600,
        UI_ButtonClickCancel = 3650,
        UI_ButtonClickConfirm = 3660,
		UI_InteractionNotPossible = 3670,

        UI_SpendHoneyDew = 3700,
        UI_HoneyDewPurchased = 3710,

		UI_LowNectarWarning = 3750,

		UI_WavePreviewOpen = 3800,
		UI_WavePreviewClose = 3805,

        UI_ResearchComplete = 3850,

		UI_PremiumItemPurchased_Small = 3860,
        UI_PremiumItemPurchased_Medium = 3870,	

        Music_Menu_Voice = 3950,
        Music_Menu = 4000,
        Music_Title = 4001,
        Music_Ingame_NoWave = 4002,
        Music_Ingame_Wave = 4003,
		Music_Ingame_WaveCompleted = 4004, 
		
        Music_Attack_1 = 4100,
        Music_Attack_2 = 4101,
        Music_Attack_3 = 4102,
        Music_Attack_4 = 4103,      
            
        /// <summary>
        /// Music_Pause is the highest value, 4200; a member added after it needs a comma on this
        /// line.
        /// </summary>
        Music_Pause = 4200
    }
}
