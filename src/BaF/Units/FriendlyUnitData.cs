/*
 * Holds the per-instance stats of a player-side unit. Initialise copies health, costs, range, turn
 * speed, priorities and weapon data out of a FriendlyUnitAttributeContainer. The class tracks a
 * level from 0 to MAX_LEVEL and keeps a worker bee's top speed matched to the permanent
 * movement-speed upgrade. Leveling through LevelUp or the level setter recomputes range of
 * influence from the container's level progression and then raises OnUnitLevelUp. The upgrade
 * handler is attached while the component is enabled and removed when it is disabled.
 */
using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Units
{
    public class FriendlyUnitData : UnitData
    {
        /// <summary>
        /// Listeners receive the unit and the level it has just reached, and that level is already
        /// stored when the delegate is called.
        /// </summary>
        public delegate void DelegateUnitLevelUp(FriendlyUnitData in_UnitData, int in_NewLevel);
        
        [SerializeField]
        protected float m_SustenanceCost;
        [SerializeField]
        protected ResourcePackage m_Price = new ResourcePackage();
        [SerializeField]
        protected ResourcePackage m_EntirePrice = new ResourcePackage();
        [SerializeField]
        protected bool m_IsBoostEnabled;
        [SerializeField]
        protected bool m_IsStarvationEnabled = true;
        [SerializeField]
        protected float m_RangeOfInfluence;
        [SerializeField]
        protected float m_TurnSpeed;
        [SerializeField]
        protected PrioritySetting m_PrioritySettings;
        [SerializeField]
        protected UnitManager.WeaponType m_WeaponType;
		[SerializeField]
		protected UnitManager.WeaponType m_SecondaryWeaponType;
        /// <summary>
        /// The weapon data fields are not serialized; Initialise fills them by looking up the
        /// weapon types in GameParams.unitDB.
        /// </summary>
        protected WeaponAttributeContainer m_WeaponData;
        protected WeaponAttributeContainer m_SecondaryWeaponData;
        [SerializeField]
        protected int m_Level;
        
        /// <summary>
        /// Raised at the end of UpdateLevel, after the range has been recomputed, so listeners read
        /// the new values.
        /// </summary>
        public event DelegateUnitLevelUp                OnUnitLevelUp;

        /// <summary>
        /// There are four level states, 0 to 3. LevelUp stops at 3 and the level setter rejects
        /// anything outside that range.
        /// </summary>
        public static readonly int                              MAX_LEVEL = 3;


        #region protected/private functions

        protected override void OnEnabled()
        {
            base.OnEnabled();

            PersistenceManager.OnPermanentUpgradeUnlocked -= HandlePermanentUpgradeUnlocked;
            // Removing the handler before adding it keeps a single subscription if the unit is
            // enabled more than once; removing a handler that is not attached does nothing for C#
            // events.
            PersistenceManager.OnPermanentUpgradeUnlocked += HandlePermanentUpgradeUnlocked;
        }

        protected override void OnDisabled()
        {
            base.OnDisabled();

            // The event is reached through the type, so detaching here stops a disabled unit from
            // reacting to upgrades.
            PersistenceManager.OnPermanentUpgradeUnlocked -= HandlePermanentUpgradeUnlocked;
        }

        protected override void Initialise( CustomAttributeContainer in_UnitData )
		{
			base.Initialise( in_UnitData );

            // The level is reset without calling UpdateLevel, so no OnUnitLevelUp is raised, and
            // the range below comes from the container's base value.
            m_Level = 0;

            FriendlyUnitAttributeContainer friendlyUnitData = in_UnitData as FriendlyUnitAttributeContainer;

            // If the container is not a FriendlyUnitAttributeContainer, all of these fields keep
            // their previous values and the movement speed is not updated.
            if ( friendlyUnitData != null )
            {
                // A fresh unit starts at full health.
                m_CurrentHealthPoints = m_MaxHealthPoints = friendlyUnitData.health;
                m_SustenanceCost = friendlyUnitData.sustenanceCost;
                m_RangeOfInfluence = friendlyUnitData.rangeOfInfluence;
                m_TurnSpeed = friendlyUnitData.turnSpeed;
                m_Price = friendlyUnitData.price;
                // Started anew, like the level, so a reused unit does not keep its old total.
                m_EntirePrice = new ResourcePackage();
                m_EntirePrice.Add( friendlyUnitData.price );
                m_PrioritySettings = friendlyUnitData.prioritySettings;

                // entirePrice ends up holding this unit's price plus its base unit's price, when
                // the container has a base unit.
                if ( friendlyUnitData.baseUnit != null )
                {
                    m_EntirePrice.Add( friendlyUnitData.baseUnit.price );
                }

                m_WeaponType = friendlyUnitData.weaponType;
                m_WeaponData = GameParams.unitDB.GetWeaponData( m_WeaponType );
                m_SecondaryWeaponType = friendlyUnitData.secondWeaponType;
                m_SecondaryWeaponData = GameParams.unitDB.GetWeaponData( m_SecondaryWeaponType );

                // Called after the container fields are read. It only changes anything for worker
                // bees.
                UpdateMovementSpeed();
            }
		}

        public void LevelUp()
        {
            // Example: at level 2 a call raises the level to 3 and runs UpdateLevel; a further
            // call at 3 does nothing.
            if ( m_Level < MAX_LEVEL )
            {
                m_Level++;
                UpdateLevel();
            }
        }

        protected void UpdateLevel()
        {
            // This reads the stored m_AttributeContainer rather than a parameter, so the result
            // depends on the container the unit currently holds.
            FriendlyUnitAttributeContainer friendlyUnitData = m_AttributeContainer as FriendlyUnitAttributeContainer;

            // Only range of influence changes with level here. The progression gets the current
            // level, MAX_LEVEL and the base range from the container.
            m_RangeOfInfluence = friendlyUnitData.levelProgression.rangeOfInfluence.GetValueAtLevel( m_Level, MAX_LEVEL, friendlyUnitData.rangeOfInfluence );

            // The null check is needed because invoking an event that has no subscribers throws a
            // NullReferenceException.
            if (OnUnitLevelUp != null)
            {
                OnUnitLevelUp(this, m_Level);
            }
        }

        private void UpdateMovementSpeed()
        {
            // The speed is set only for worker bees that have an AI and movement controller; other
            // units keep whatever speed they have.
            if ( m_Unit.unitType == UnitManager.UnitType.WorkerBee )
            {
                if ( m_Unit.AIController != null && m_Unit.AIController.movementController != null )
                {
                    float baseMovementSpeed = ( m_AttributeContainer as FriendlyUnitAttributeContainer ).movementSpeed;

                    PermanentUpgradeItem.UpgradeLevelData movementSpeedUpgradeData = PersistenceManager.GetUnlockedPermanentUpgradeLevelData( PermanentUpgradeType.BeeMovementSpeed );

                    // Example: a base speed of 4 with a percentage of 0.25 gives 4 + 1 = 5. The
                    // speed is always recomputed from the base, so repeated calls do not compound.
                    m_Unit.AIController.movementController.maxSpeed = baseMovementSpeed + (baseMovementSpeed * movementSpeedUpgradeData.percentage);
                }
            }
        }
        #endregion // protected/private functions

        #region event handlers

        private void HandlePermanentUpgradeUnlocked( PermanentUpgradeType in_UpgradeType, int in_Level )
        {
            // Other upgrade types are ignored, and the level argument is not read.
            if (in_UpgradeType == PermanentUpgradeType.BeeMovementSpeed)
            {
                UpdateMovementSpeed();
            }
        }

        #endregion

        #region public functions

        // Properties
        public ResourcePackage     price            { get { return m_Price; } }
        public ResourcePackage     entirePrice      { get { return m_EntirePrice; } }
        /// <summary>
        /// Returns the same package as price, so it does not include the base unit's cost that
        /// entirePrice adds.
        /// </summary>
        public ResourcePackage     sellValue        { get { return m_Price; } }
        public float               sustenanceCost   { get { return m_SustenanceCost; } }
        public bool                isBoostEnabled   { get { return m_IsBoostEnabled; } }
        public bool                isStarvationEnabled { get { return m_IsStarvationEnabled; } }
        public float               turnSpeed        { get { return m_TurnSpeed; } }
        /// <summary>
        /// The setter writes the field directly and raises no event, and the next UpdateLevel
        /// overwrites the value.
        /// </summary>
        public float               rangeOfInfluence { get { return m_RangeOfInfluence; } set { m_RangeOfInfluence = value; } }
        public PrioritySetting     prioritySettings { get { return m_PrioritySettings; } }
		public UnitManager.WeaponType weaponType    { get { return m_WeaponType; } }
		public UnitManager.WeaponType secondaryWeaponType { get { return m_SecondaryWeaponType; } }
        public WeaponAttributeContainer weaponData  { get { return m_WeaponData; } }
        public WeaponAttributeContainer secondaryWeaponData  { get { return m_SecondaryWeaponData; } }
        public int                 level            { get { return m_Level; } set
                                                                        {
                                                                            // Values outside 0 to MAX_LEVEL are silently
                                                                            // dropped. Setting the current level again still
                                                                            // recomputes the range and raises OnUnitLevelUp.
                                                                            if ( value >= 0 && value <= MAX_LEVEL )
                                                                            {
                                                                                m_Level = value;
                                                                                UpdateLevel();
                                                                            }
                                                                        } }
        #endregion // public functions
    }
	
}
