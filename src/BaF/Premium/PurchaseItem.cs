/*
 * Enumerates premium item kinds, the permanent upgrades that can be bought, and the honey-dew
 * packages sold as products.
 */
namespace DorneBex.BaF.Premium
{
    public enum PremiumItemType
    {
        /// <summary>
        /// Because None is -1, the default value 0 of a PremiumItemType field is Key, not None.
        /// </summary>
        None = -1, 

        Key = 0, 

        DungBeetleBall = 1,
        BlackNinjaWasp = 2,
        TowerUpgrade = 3, 
        PermanentUpgrade = 4, 

        LevelPackage1 = 20	    
    }

    public enum PermanentUpgradeType
    {
        None = 0,

        BeeHarvestSpeed = 1,
        BeeMovementSpeed = 10,
        BeeProductionSpeed = 30,
        PollenHarvestBonus = 40,
        GlobalNectarCapacity = 50,
        WaterBoostDuration = 60,
        HoneyDewRegeneration = 70,
        ResearchSpeed = 80,
        InitialTowerLevel = 90,
    }

    public enum PremiumProductType
    {
        HoneyDewPackageSmall,
        HoneyDewPackageMedium,
        HoneyDewPackageLarge,
        HoneyDewPackageExtraLarge,
    }
}
