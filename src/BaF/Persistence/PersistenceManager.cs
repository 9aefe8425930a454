/*
 * Keeps the player's profile in key-value storage behind IStorage: completed levels and their best
 * results, level progress, honey dew and premium item counts, tower, feature and permanent upgrade
 * unlocks, tutorial flags, sound, music and language. Most setters write to storage and then raise
 * a static event so listeners can react. Initialise writes defaults on first run, or when forced,
 * and then re-derives feature and tower unlocks from the '|'-separated completed-levels string.
 * That string also feeds two caches, the star total and the enemy unlock map, which are rebuilt
 * lazily once m_RecalculateStars or m_UpdateUnlockedEnemies marks them stale.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using DorneBex.BaF.Game;
using DorneBex.Utils;
using DorneBex.BaF.GameAnalytics;
using DorneBex.BaF.UI;
using DorneBex.BaF.Config;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Units;
using DorneBex.BaF.ScriptSequence;

namespace DorneBex.BaF.Persistence
{
	[ExecuteInEditMode]
	public class PersistenceManager
	{

		/// <summary>
		/// Amount events pass the stored new amount and the signed change, so going from 10 to 4
		/// gives (4, -6).
		/// </summary>
		public delegate void DelegateHoneyDewAmountChanged(int in_NewAmount, int in_Delta);
		public static event DelegateHoneyDewAmountChanged OnHoneyDewAmountChanged;

		public delegate void DelegateLockpickAmountChanged(int in_NewAmount, int in_Delta);
		public static event DelegateLockpickAmountChanged OnLockpickAmountChanged;

		public delegate void DelegatePremiumItemAmountChanged(PremiumItemType in_ItemType, int in_NewAmount, int in_Delta);
		public static event DelegatePremiumItemAmountChanged OnPremiumItemAmountChanged;

		public delegate void DelegateSoundSettingChanged(bool in_Enabled);
		public static event DelegateSoundSettingChanged OnSoundSettingChanged;

		public delegate void DelegateMusicSettingChanged(bool in_Enabled);
		public static event DelegateMusicSettingChanged OnMusicSettingChanged;

		/// <summary>
		/// Raised only on a locked-to-unlocked change, because UnlockTower returns early for towers
		/// that are already unlocked.
		/// </summary>
		public delegate void DelegateTowerUnlocked(UnitManager.UnitType in_UnitType);
		public static event DelegateTowerUnlocked OnTowerUnlocked;

		public delegate void DelegateFeatureLocked(FeatureType in_FeatureType);
		public static event DelegateFeatureLocked OnFeatureLocked;

		public delegate void DelegateFeatureUnlocked(FeatureType in_FeatureType);
		public static event DelegateFeatureUnlocked OnFeatureUnlocked;

		/// <summary>
		/// Carries the flag value just written, so listeners see both setting and clearing of the
		/// new-content marker.
		/// </summary>
		public delegate void DelegateNewFeatureContentAvailable(FeatureType in_FeatureType, bool in_ContentAvailable);
		public static event DelegateNewFeatureContentAvailable OnNewFeatureContentAvailable;

		public delegate void DelegatePermanentUpgradeUnlocked(PermanentUpgradeType in_UpgradeType, int in_Level);
		public static event DelegatePermanentUpgradeUnlocked OnPermanentUpgradeUnlocked;

		/// <summary>
		/// Per-item keys are built by appending the enum name or item id to one of these prefixes,
		/// such as TOWER_UNLOCKED + "MGTower", and level results use LEVEL_COMPLETION_DATA followed
		/// by the level name.
		/// </summary>
		private const string COMPLETED_LEVELS   = "CompletedLevels";
		private const string LEVEL_PROGRESS   	= "LevelProgress";
		private const string LEVEL_COMPLETION_DATA   	= "LevelCompletionData";
		private const string HONEY_DEW_AMOUNT   = "honeyDewAmount";
		private const string TOWER_UNLOCKED     = "TowerUnlocked";
		private const string LOCKPICK_AMOUNT    = "LockpickAmount";
		private const string PREMIUM_ITEM_AMOUNT    = "PremiumItemAmount";
		private const string MUSIC_ENABLED      = "MusicEnabled";
		private const string SOUND_ENABLED      = "SoundEnabled";
		private const string LANGUAGE           = "Language";
		private const string ACTIVE_RESEARCH    = "ActiveResearch";
		private const string COMPLETED_RESEARCH = "CompletedResearch";
		private const string RESEARCH_START_TIME= "ResearchStartTime";
		private const string SETTINGS_INITIALISED = "SettingsInitialised";
		private const string FEATURE_UNLOCKED     = "FeatureUnlocked";
		private const string FEATURE_NEW_CONTENT  = "FeatureNewContent";
		private const string PERMANENT_UPGRADE_LEVEL = "PermanentUpgradeLevel";
		private const string LEVEL_PACKAGE_PURCHASED = "LevelPackagePurchased";

		/// <summary>
		/// The one backing store that every read and write in this class goes through.
		/// </summary>
		private static IStorage m_Storage 						= new PlayerPrefStorage();
		/// <summary>
		/// Marks m_TotalStarsCount as stale; it is set whenever the completed list or a level
		/// result is written and is cleared by CalculateTotalStarCount.
		/// </summary>
		private static bool m_RecalculateStars					= false;
		private static int m_TotalStarsCount 					= 0;
		/// <summary>
		/// Starts true so that the first IsEnemyUnlocked call builds the map.
		/// </summary>
		private static bool m_UpdateUnlockedEnemies				= true;

		/// <summary>
		/// The listed enemy types start locked; UpdateUnlockedEnemies sets entries to true and adds
		/// any other unit type found in completed levels' waves. No code here sets an entry back to
		/// false, so clearing levels leaves enemies unlocked for the rest of the process.
		/// </summary>
		private static Dictionary<UnitManager.UnitType, bool> m_UnlockedEnemies = new Dictionary<UnitManager.UnitType, bool> 
		{
			{ UnitManager.UnitType.Enemy_Flea, 			false },
			{ UnitManager.UnitType.Enemy_BeeWolf, 			false },
			{ UnitManager.UnitType.Enemy_CrabSpider, 		false },
			{ UnitManager.UnitType.Enemy_HornetFighter, 	false },
			{ UnitManager.UnitType.Enemy_HornetQueen, 		false },
			{ UnitManager.UnitType.Enemy_HornetSoldier, 	false },
			{ UnitManager.UnitType.Enemy_HornetThief, 		false },
			{ UnitManager.UnitType.Enemy_InfestedBee, 		false },
			{ UnitManager.UnitType.Enemy_Moth, 				false },
			{ UnitManager.UnitType.Enemy_RhinoBeetle, 		false }
		};

		/// <summary>
		/// The first-run block runs when the SETTINGS_INITIALISED flag reads false, which is also
		/// the case for a missing key, or when forced: it turns sound and music on, picks a
		/// language, locks every feature and clears every new-content flag. The unlock steps after
		/// that block run on every call, so features earned by completed levels come back even
		/// after LockAllFeatures.
		/// </summary>
		public static void Initialise(bool in_ForceInitialise = false)
		{
			if (!m_Storage.GetBool(SETTINGS_INITIALISED) || in_ForceInitialise)
			{
				m_Storage.Store(SETTINGS_INITIALISED, true);

				SetSoundEnabled(true);
				SetMusicEnabled(true);

				// System languages with no case of their own reach the default label, which shares
				// the English branch and so sets "en".
				switch (Application.systemLanguage)
				{
				default:
				case SystemLanguage.English:
					SetCurrentLanguage("en");
					break;

				case SystemLanguage.German:
					SetCurrentLanguage("de");
					break;

				case SystemLanguage.French:
					SetCurrentLanguage("fr");
					break;

				case SystemLanguage.Spanish:
					SetCurrentLanguage("es");
					break;

				}

				// This must come before the level checks below: LockFeature clears new-content
				// flags, and UnlockFeature then sets them again for the features that become
				// unlocked.
				LockAllFeatures();

				// LockFeature clears the new-content flag only for features that were unlocked, so
				// this loop clears the flag for the remaining ones as well.
				foreach (FeatureType featureType in Enum.GetValues(typeof(FeatureType)))
				{
					SetNewFeatureContentAvailable(featureType, false);
				}
			}

			// Each completed story level grants fixed features. UnlockFeature on a feature that is
			// already unlocked leaves its new-content flag unchanged but still raises
			// OnFeatureUnlocked.
			if (IsLevelCompleted("TutorialLevel 2"))
			{
				UnlockFeature(FeatureType.WaveIndicator);
			}
				
			if (IsLevelCompleted("HoneyDewForest"))
			{
				UnlockFeature(FeatureType.Research);
				UnlockFeature(FeatureType.Research_Permanent);

				UnlockFeature(FeatureType.Shop);
				UnlockFeature(FeatureType.Shop_Keys);

				UnlockFeature(FeatureType.UpgradeTowerHexButton);

				UnlockFeature(FeatureType.HoneyDew);
			}

			if (IsLevelCompleted("BorderToKingdom"))
			{
				UnlockFeature(FeatureType.ScorpionButton);
			}

			if (IsLevelCompleted("BeetleWoods"))
			{
				UnlockFeature(FeatureType.Shop_DungBeetleBall);
				UnlockFeature(FeatureType.DungBallButton);
			}

			if (IsLevelCompleted("RambeeRises"))
			{
				UnlockFeature(FeatureType.NinjaWaspButton);
				UnlockFeature(FeatureType.Shop_BlackNinjaWasp);
			}

			// Both steps read the completed-levels string and get level data through
			// LevelManager.Instance.
			UnlockTowersForCompletedLevels();
			CalculateTotalStarCount();

			// Builds the enemy map now, which also clears m_UpdateUnlockedEnemies, so later
			// IsEnemyUnlocked calls skip the rebuild.
			UpdateUnlockedEnemies();
		}

		/// <summary>
		/// Marks the unit type of every sub-wave in every completed level as unlocked, adding types
		/// missing from the initial map, and skips names for which GetLevelData returns null. The
		/// Hornet Queen is unlocked separately through the intro-level check.
		/// </summary>
		private static void UpdateUnlockedEnemies()
		{
			string levelsString = GetCompletedLevelsString();
			
			// Splitting an empty string would yield one empty name, so the loop is skipped when
			// the list is empty.
			if (levelsString.Length > 0)
			{
				string[] levelNames = levelsString.Split('|');
				
				for (int i = 0; i < levelNames.Length; ++i)
				{
					LevelFile levelData = LevelManager.Instance.GetLevelData(levelNames[i]);
					
					if (levelData != null)
					{
						for (int j = 0; j < levelData.config.waves.Length; ++j)    
						{
							WaveConfig waveConfig = levelData.config.waves[j];

							for (int k = 0; k < waveConfig.subWaves.Length; ++k)
							{
								// Wave data may name unit types beyond the ten listed in the
								// initializer, so such types are added instead of indexed.
								if (m_UnlockedEnemies.ContainsKey(waveConfig.subWaves[k].unitType))
								{
									m_UnlockedEnemies[waveConfig.subWaves[k].unitType] = true;
								}
								else
								{
									m_UnlockedEnemies.Add(waveConfig.subWaves[k].unitType, true);
								}
							}
						}
					}
				}
			}

			// Hornet Queen is unlocked with the intro level
			if (IsLevelCompleted("IntroLevel"))
			{
				m_UnlockedEnemies[UnitManager.UnitType.Enemy_HornetQueen] = true;
			}

			m_UpdateUnlockedEnemies = false;
		}

		/// <summary>
		/// Rebuilds the map first if a level was added since the last build; unit types not in the
		/// map count as locked.
		/// </summary>
		public static bool IsEnemyUnlocked(UnitManager.UnitType in_UnitType)
		{
			if (m_UpdateUnlockedEnemies)
			{
				UpdateUnlockedEnemies();
			}

			return m_UnlockedEnemies.ContainsKey(in_UnitType) ? m_UnlockedEnemies[in_UnitType] : false;
		}

		// NOTE: In order to make the Profile completely new, a App Restart is required!
		public static void ResetProfile()
		{
			// Resets completed levels, progress, honey dew, towers, features, premium items,
			// new-content and tutorial flags, and the language. Per-level completion data, sound,
			// music, permanent upgrade levels, the level package flag and the in-memory enemy map
			// are left as they are.
			SetCompletedLevelsString(string.Empty);
			SetCurrentLanguage("en");
			SetLevelProgress(0);
			SetHoneyDewAmount(0);
			// LockAllTowers ends by unlocking MGTower again, so the reset profile keeps that one
			// tower.
			LockAllTowers();
			LockAllFeatures();

			foreach (PremiumItemType type in Enum.GetValues(typeof(PremiumItemType)))
			{
				SetPremiumItemAmount(type, 0);
			}

			foreach (FeatureType featureType in Enum.GetValues(typeof(FeatureType)))
			{
				SetNewFeatureContentAvailable(featureType, false);
			}

			foreach (TutorialEvent.TutorialEventType eventType in Enum.GetValues(typeof(TutorialEvent.TutorialEventType)))
			{
				SetTutorialEventTriggered(eventType, false);
			}
		}

		public static void ResetTutorialEvents()
		{
			foreach (TutorialEvent.TutorialEventType eventType in Enum.GetValues(typeof(TutorialEvent.TutorialEventType)))
			{
				SetTutorialEventTriggered(eventType, false);
			}
		}

		/// <summary>
		/// Locks every base tower and tower upgrade, then unlocks MGTower again; that unlock raises
		/// OnTowerUnlocked and sets the Research new-content flag.
		/// </summary>
		public static void LockAllTowers()
		{
			foreach (UnitManager.UnitType towerType in UnitManager.towerTypes)
			{
				LockTower(towerType);
			}

			foreach (UnitManager.UnitType towerType in UnitManager.towerUpgradeTypes)
			{
				LockTower(towerType);
			}

			UnlockTower(UnitManager.UnitType.MGTower);
		}

		/// <summary>
		/// UnlockTower skips towers that are already unlocked, so events and analytics fire only
		/// for the towers that were locked.
		/// </summary>
		public static void UnlockAllTowers()
		{
			foreach (UnitManager.UnitType towerType in UnitManager.towerTypes)
			{
				UnlockTower(towerType);
			}

			foreach (UnitManager.UnitType towerType in UnitManager.towerUpgradeTypes)
			{
				UnlockTower(towerType);
			}
		}

		/// <summary>
		/// Re-applies the unlockedTowers list of each completed level. Towers that are already
		/// unlocked cause no events, so repeating this on each Initialise is harmless.
		/// </summary>
		private static void UnlockTowersForCompletedLevels()
		{
			string completedLevelsString = GetCompletedLevelsString();

			if (completedLevelsString.Length > 0)
			{
				string[] levels = completedLevelsString.Split('|');

				for (int i = 0; i < levels.Length; ++i)
				{
					LevelFile levelData = LevelManager.Instance.GetLevelData(levels[i]);

					if (levelData != null)
					{
						for (int j = 0; j < levelData.config.unlockedTowers.Length; ++j)
						{
							UnlockTower(levelData.config.unlockedTowers[j]);
						}
					}
				}
			}
		}
			
		public static void SetLevelProgress(int in_Level)
		{
			// Negative values are stored as 0.
			m_Storage.Store(LEVEL_PROGRESS, Mathf.Max(0, in_Level));
		}

		/// <summary>
		/// Progress only moves forward: with stored progress 5, LevelCompleted(3) leaves 5 and
		/// LevelCompleted(7) stores 7.
		/// </summary>
		public static void LevelCompleted(int in_Level)
		{
			int progress = m_Storage.GetInt(LEVEL_PROGRESS);

			if (progress < in_Level)
			{
				m_Storage.Store(LEVEL_PROGRESS, in_Level);
			}
		}

		/// <summary>
		/// Adds the level to the '|' list once, then merges the new result with the stored best per
		/// field. Lower captured bees and play time win, and more honey pots and stars win. For
		/// example, stored stars 2 and new stars 3 gives 3, while stored playTime 90 and new
		/// playTime 120 keeps 90. ratingCriteria is always taken from the new data.
		/// </summary>
		public static void SetLevelCompleted(string in_LevelName, LevelCompletionData in_CompletionData)
		{
			// The name is appended only once. The flag makes the next IsEnemyUnlocked call rebuild
			// the enemy map with this level's waves.
			if (IsLevelCompleted(in_LevelName) == false)
			{
				string completedLevelsString = GetCompletedLevelsString();

				if (completedLevelsString.Length > 0)
				{
					completedLevelsString += "|";
				}

				completedLevelsString += in_LevelName;

				SetCompletedLevelsString(completedLevelsString);

				// Enemy has to be updated
				m_UpdateUnlockedEnemies = true;
			}

			LevelCompletionData existingData;

			// With nothing stored, existingData holds default values and the !hasExistingData
			// branch takes every field from the new result.
			bool hasExistingData = GetLevelCompletionData(in_LevelName, out existingData);

			existingData.capturedBees 		= !hasExistingData || (in_CompletionData.capturedBees < existingData.capturedBees) 						? 	in_CompletionData.capturedBees 		: 	existingData.capturedBees;
			existingData.remainigHoneyPots 	= !hasExistingData || (in_CompletionData.remainigHoneyPots > existingData.remainigHoneyPots) 			? 	in_CompletionData.remainigHoneyPots	: 	existingData.remainigHoneyPots;
			existingData.playTime 			= !hasExistingData || (in_CompletionData.playTime < existingData.playTime) 									? 	in_CompletionData.playTime			: 	existingData.playTime;
			existingData.stars 				= !hasExistingData || (in_CompletionData.stars > existingData.stars) 										? 	in_CompletionData.stars				: 	existingData.stars;

			existingData.ratingCriteria = in_CompletionData.ratingCriteria;

			Store<LevelCompletionData>(LEVEL_COMPLETION_DATA + in_LevelName, existingData);
			// SetCompletedLevelsString already sets this when a name is added; setting it here
			// also covers a better result on a replayed level.
			m_RecalculateStars = true;
		}

		/// <summary>
		/// Compares each '|'-separated name exactly and case-sensitively. The length check keeps an
		/// empty in_LevelName from matching the single empty entry that splitting an empty string
		/// would give.
		/// </summary>
		public static bool IsLevelCompleted(string in_LevelName)
		{
			string completedLevelsString = GetCompletedLevelsString();

			if (completedLevelsString.Length > 0)
			{
				string[] levels = completedLevelsString.Split('|');

				for (int i = 0; i < levels.Length; ++i)
				{
					if (in_LevelName == levels[i])
					{
						return true;
					}
				}
			}

			return false;
		}

		public static bool GetLevelCompletionData(string in_LevelName, out LevelCompletionData out_Data)
		{
			// Returns false with default data when no string is stored for the level.
			return GetObject<LevelCompletionData>(LEVEL_COMPLETION_DATA + in_LevelName, out out_Data);
		}

		/// <summary>
		/// Cached. The total is recomputed only after the completed levels or their results change.
		/// </summary>
		public static int GetTotalStarCount()
		{
			if (m_RecalculateStars)
			{
				CalculateTotalStarCount();
			}

			return m_TotalStarsCount;
		}

		/// <summary>
		/// Calculates the total amount of obtained stars. Each level can allocate 3 stars, so the maximum total amount of stars equals the total level count * 3
		/// Needs to be called whenever a level was completed and a new star possibly was unlocked.
		/// </summary>
		private static void CalculateTotalStarCount()
		{
			// Counts only levels that are both in LevelManager.Instance.levels and completed. Each
			// one adds at least 1 star: a completed level with stored stars 0 or no stored data
			// adds 1, and one with stars 2 adds 2.
			m_TotalStarsCount = 0;

			LevelFile[] levels = LevelManager.Instance.levels;	
			for (int i = 0; i < levels.Length; ++i)
			{
				if (IsLevelCompleted(levels[i].id))
				{
					LevelCompletionData data;

					GetLevelCompletionData(levels[i].id, out data);

					m_TotalStarsCount += Mathf.Max(1, data.stars);
				}
			}


			m_RecalculateStars = false;
		}

		/// <summary>
		/// Marks every level completed with 3 stars, its maxPlayTime as playTime and its
		/// inititialHealthPoints as remainigHoneyPots, and then sets the level package flag.
		/// SetLevelCompleted keeps the better value of each field, so stored results that beat
		/// these values stay.
		/// </summary>
		public static void UnlockAllLevels()
		{
			for (int i = 0; i < LevelManager.Instance.levels.Length; ++i)
			{
				LevelFile levelData = LevelManager.Instance.levels[i];

				if (levelData != null)
				{
					LevelCompletionData completionData;
					completionData = new LevelCompletionData();
					completionData.playTime = levelData.ratingCriteria.maxPlayTime;
					completionData.stars = 3;
					completionData.remainigHoneyPots = levelData.config.inititialHealthPoints;

					SetLevelCompleted(levelData.id, completionData);
				}
			}

			UnlockLevelPackage();
		}

		/// <summary>
		/// Clears only the name list. Stored per-level results stay, and towers and features are
		/// not locked again.
		/// </summary>
		public static void LockAllLevels()
		{
			SetCompletedLevelsString(string.Empty);
		}

		public static string GetCompletedLevelsString()
		{
			return m_Storage.GetString(COMPLETED_LEVELS);
		}

		public static void SetCompletedLevelsString(string in_CompletedLevelsString)
		{
			m_Storage.Store(COMPLETED_LEVELS, in_CompletedLevelsString);

			// Any write to the list marks the star total as stale.
			m_RecalculateStars = true;
		}

		public static void UnlockLevelPackage()
		{
			m_Storage.Store(LEVEL_PACKAGE_PURCHASED, true);
		}

		public static bool IsLevelPackageUnlocked()
		{
			return m_Storage.GetBool(LEVEL_PACKAGE_PURCHASED);
		}

		/// <summary>
		/// The sign of in_Amount is ignored, so with 10 stored AddHoneyDew(-5) stores 15 and
		/// reports (15, 5).
		/// </summary>
		public static void AddHoneyDew(int in_Amount)
		{
			int currentAmount = GetHoneyDewAmount();

			int newAmount = currentAmount + Mathf.Abs(in_Amount);

			m_Storage.Store(HONEY_DEW_AMOUNT, newAmount);

			if (OnHoneyDewAmountChanged != null)
			{
				OnHoneyDewAmountChanged(newAmount, newAmount - currentAmount);
			}
		}

		/// <summary>
		/// The result is clamped at 0, so removing 30 from 20 stores 0 and reports a delta of -20,
		/// not -30.
		/// </summary>
		public static void RemoveHoneyDew(int in_Amount)
		{
			int currentAmount = GetHoneyDewAmount();

			int newAmount = Mathf.Max(0, currentAmount - Mathf.Abs(in_Amount));

			m_Storage.Store(HONEY_DEW_AMOUNT, newAmount);

			if (OnHoneyDewAmountChanged != null)
			{
				OnHoneyDewAmountChanged(newAmount, newAmount - currentAmount);
			}
		}

		/// <summary>
		/// The delta is measured against the stored amount, so setting -3 while 8 is stored stores
		/// 0 and reports (0, -8).
		/// </summary>
		public static void SetHoneyDewAmount(int in_NewValue)
		{
			int newAmount = Mathf.Max(0, in_NewValue);
			int currentAmount = GetHoneyDewAmount();

			int delta = newAmount - currentAmount;

			m_Storage.Store(HONEY_DEW_AMOUNT, newAmount);

			if (OnHoneyDewAmountChanged != null)
			{
				OnHoneyDewAmountChanged(newAmount, delta);
			}
		}

		public static int GetHoneyDewAmount()
		{
			return m_Storage.GetInt(HONEY_DEW_AMOUNT);
		}

		/// <summary>
		/// The sign of in_Amount is ignored, so 3 stored plus AddPremiumItems(type, -2) gives 5.
		/// </summary>
		public static void AddPremiumItems(PremiumItemType in_ItemType, int in_Amount)
		{
			int currentAmount = GetPremiumItemAmount(in_ItemType);
			int newAmount = currentAmount + Mathf.Abs(in_Amount);

			SetPremiumItemAmount(in_ItemType, newAmount);

			if (OnPremiumItemAmountChanged != null)
			{
				OnPremiumItemAmountChanged(in_ItemType, newAmount, newAmount - currentAmount);
			}
		}

		/// <summary>
		/// The result is clamped at 0, as with honey dew.
		/// </summary>
		public static void RemovePremiumItems(PremiumItemType in_ItemType, int in_Amount)
		{
			int currentAmount = GetPremiumItemAmount(in_ItemType);

			int newAmount = Mathf.Max(0, currentAmount - Mathf.Abs(in_Amount));

			SetPremiumItemAmount(in_ItemType, newAmount);

			if (OnPremiumItemAmountChanged != null)
			{
				OnPremiumItemAmountChanged(in_ItemType, newAmount, newAmount - currentAmount);
			}
		}

		public static int GetPremiumItemAmount(PremiumItemType in_ItemType)
		{
			return m_Storage.GetInt(PREMIUM_ITEM_AMOUNT + in_ItemType.ToString());
		}

		/// <summary>
		/// Negative amounts are stored as 0. The key is the prefix followed by the enum name.
		/// </summary>
		public static void SetPremiumItemAmount(PremiumItemType in_ItemType, int in_Amount)
		{
			int currentAmount = GetPremiumItemAmount(in_ItemType);

			m_Storage.Store(PREMIUM_ITEM_AMOUNT + in_ItemType.ToString(), Mathf.Max(0, in_Amount));

			if (OnPremiumItemAmountChanged != null)
			{
				OnPremiumItemAmountChanged(in_ItemType, in_Amount, in_Amount - currentAmount);
			}
		}

		public static int GetLevelProgress()
		{
			return m_Storage.GetInt(LEVEL_PROGRESS);
		}

		/// <summary>
		/// On the first unlock it stores the flag, raises OnTowerUnlocked, sends an analytics event
		/// with the current level progress for tower upgrades, and marks new Research content.
		/// </summary>
		public static void UnlockTower(UnitManager.UnitType in_TowerType)
		{
			if (IsTowerUnlocked(in_TowerType) == false)
			{
				m_Storage.Store(TOWER_UNLOCKED + in_TowerType.ToString(), true);

				if (OnTowerUnlocked != null)
				{
					OnTowerUnlocked(in_TowerType);
				}

				if (UnitManager.IsTowerUpgrade(in_TowerType))
				{
					UnityAnalyticsIntegration.CustomEvent(UnityAnalyticsIntegration.EVENT_TOWER_UPGRADE_UNLOCKED, new Dictionary<string, object>(){ { UnityAnalyticsIntegration.PARAMETER_TOWER_UPGRADE_TYPE, in_TowerType.ToString() },
						{ UnityAnalyticsIntegration.PARAMETER_LEVEL_PROGRESS,  GetLevelProgress().ToString() } });
				}

				SetNewFeatureContentAvailable(FeatureType.Research, true);
			}
		}

		/// <summary>
		/// Only writes the flag, with no event and no new-content change.
		/// </summary>
		public static void LockTower(UnitManager.UnitType in_TowerType)
		{
			m_Storage.Store(TOWER_UNLOCKED + in_TowerType.ToString(), false);
		}

		/// <summary>
		/// The key is the bare enum name with no prefix. An event that was never stored reads as
		/// not triggered.
		/// </summary>
		public static bool WasTutorialEventTriggered(TutorialEvent.TutorialEventType in_Type)
		{
			return m_Storage.GetBool(in_Type.ToString());
		}

		public static void SetTutorialEventTriggered(TutorialEvent.TutorialEventType in_Type, bool in_Value)
		{
			m_Storage.Store(in_Type.ToString(), in_Value);
		}

		public static bool IsTowerUnlocked(UnitManager.UnitType in_TowerType)
		{
			return m_Storage.GetBool(TOWER_UNLOCKED + in_TowerType.ToString());
		}

		/// <summary>
		/// Raises only the event; the stored amount stays unchanged.
		/// </summary>
		public static void PropagateHoneyDewChange(int in_NewAmount, int in_Delta)
		{
			if (OnHoneyDewAmountChanged != null)
			{
				OnHoneyDewAmountChanged(in_NewAmount, in_Delta);
			}
		}

		public static void SetSoundEnabled(bool in_Value)
		{
			m_Storage.Store(SOUND_ENABLED, in_Value);

			if (OnSoundSettingChanged != null)
			{
				OnSoundSettingChanged(in_Value);
			}
		}

		public static bool IsSoundEnabled()
		{
			return m_Storage.GetBool(SOUND_ENABLED);
		}

		public static void SetMusicEnabled(bool in_Value)
		{
			m_Storage.Store(MUSIC_ENABLED, in_Value);

			if (OnMusicSettingChanged != null)
			{
				OnMusicSettingChanged(in_Value);
			}
		}

		public static bool IsMusicEnabled()
		{
			return m_Storage.GetBool(MUSIC_ENABLED);
		}

		/// <summary>
		/// Sets the I2 Localization language before persisting the code. GetCurrentLanguage reads
		/// only the stored value.
		/// </summary>
		public static void SetCurrentLanguage(string in_LanguageCode)
		{
			I2.Loc.LocalizationManager.CurrentLanguageCode = in_LanguageCode;
			m_Storage.Store(LANGUAGE, in_LanguageCode);
		}

		public static string GetCurrentLanguage()
		{
			return m_Storage.GetString(LANGUAGE);
		}

		/// <summary>
		/// The new-content flag is set only on a change from locked to unlocked, but the unlock is
		/// stored and OnFeatureUnlocked is raised on every call.
		/// </summary>
		public static void UnlockFeature(FeatureType in_FeatureType)
		{
			if (IsFeatureUnlocked(in_FeatureType) == false)
			{
				SetNewFeatureContentAvailable(in_FeatureType, true);
			}

			m_Storage.Store(FEATURE_UNLOCKED + in_FeatureType.ToString(), true);

			if (OnFeatureUnlocked != null)
			{
				OnFeatureUnlocked(in_FeatureType);
			}
		}

		/// <summary>
		/// Clears the new-content flag only if the feature was unlocked. OnFeatureLocked fires even
		/// when the feature was already locked.
		/// </summary>
		public static void LockFeature(FeatureType in_FeatureType)
		{
			if (IsFeatureUnlocked(in_FeatureType))
			{
				SetNewFeatureContentAvailable(in_FeatureType, false);
			}

			m_Storage.Store(FEATURE_UNLOCKED + in_FeatureType.ToString(), false);
			
			if (OnFeatureLocked != null)
			{
				OnFeatureLocked(in_FeatureType);
			}
		}

		public static void LockAllFeatures()
		{
			foreach (FeatureType type in Enum.GetValues(typeof(FeatureType)))
			{
				LockFeature(type);
			}
		}

		public static void UnlockAllFeatures()
		{
			foreach (FeatureType type in Enum.GetValues(typeof(FeatureType)))
			{
				UnlockFeature(type);
			}
		}

		public static bool IsFeatureUnlocked(FeatureType in_FeatureType)
		{
			return m_Storage.GetBool(FEATURE_UNLOCKED + in_FeatureType.ToString());
		}

		public static void SetNewFeatureContentAvailable(FeatureType in_FeatureType, bool in_Value)
		{
			m_Storage.Store(FEATURE_NEW_CONTENT + in_FeatureType.ToString(), in_Value);

			if (OnNewFeatureContentAvailable != null)
			{
				OnNewFeatureContentAvailable(in_FeatureType, in_Value);
			}
		}

		public static bool IsNewFeatureContentAvailable(FeatureType in_FeatureType)
		{
			return m_Storage.GetBool(FEATURE_NEW_CONTENT + in_FeatureType.ToString());
		}

		/// <summary>
		/// Raises the stored level by one while it is below the item's level count. With 3 levels
		/// defined, stored 2 becomes 3 and the call returns true; stored 3 returns false and
		/// nothing changes.
		/// </summary>
		public static bool UnlockNextPermanentUpgradeLevel(PermanentUpgradeType in_UpgradeType)
		{
			int currentLevel = GetUnlockedPermanentUpgradeLevel(in_UpgradeType);
			PermanentUpgradeItem upgradeItemData = GameParams.premiumItemDB.GetPermanentUpgradeItem(in_UpgradeType);

			if (currentLevel < upgradeItemData.levels.Length)
			{
				// The key uses the item's id, not the enum name, so it follows whatever id
				// premiumItemDB assigns.
				m_Storage.Store(PERMANENT_UPGRADE_LEVEL + upgradeItemData.id, currentLevel + 1);

				if (OnPermanentUpgradeUnlocked != null)
				{
					OnPermanentUpgradeUnlocked(in_UpgradeType, currentLevel + 1);
				}
						
				return true;
			}

			return false;
		}

		/// <summary>
		/// Caps in_Level at the item's level count, so for 3 levels a request for 5 stores 3.
		/// Nothing happens when the item or its levels array is null.
		/// </summary>
		public static void SetUnlockedPermanentUpgradeLevel(PermanentUpgradeType in_UpgradeType, int in_Level)
		{
			PermanentUpgradeItem upgradeItemData = GameParams.premiumItemDB.GetPermanentUpgradeItem(in_UpgradeType);

			if (upgradeItemData != null && upgradeItemData.levels != null)
			{
				int level = Mathf.Min(in_Level, upgradeItemData.levels.Length);

				m_Storage.Store(PERMANENT_UPGRADE_LEVEL + upgradeItemData.id, level);

				if (OnPermanentUpgradeUnlocked != null)
				{
					OnPermanentUpgradeUnlocked(in_UpgradeType, level);
				}
			}
		}

		public static int GetUnlockedPermanentUpgradeLevel(PermanentUpgradeType in_UpgradeType)
		{
			PermanentUpgradeItem upgradeItemData = GameParams.premiumItemDB.GetPermanentUpgradeItem(in_UpgradeType);

			return m_Storage.GetInt(PERMANENT_UPGRADE_LEVEL + upgradeItemData.id);
		}

		/// <summary>
		/// Stored levels count from 1 while the array counts from 0, so level 2 returns levels[1].
		/// Level 0, meaning nothing unlocked, or a level beyond the array yields a new empty
		/// UpgradeLevelData.
		/// </summary>
		public static PermanentUpgradeItem.UpgradeLevelData GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType in_UpgradeType)
		{
			PermanentUpgradeItem upgradeItemData = GameParams.premiumItemDB.GetPermanentUpgradeItem(in_UpgradeType);

			int currentLevel = GetUnlockedPermanentUpgradeLevel(in_UpgradeType);

			if (currentLevel > 0 && currentLevel <= upgradeItemData.levels.Length)
			{
				return upgradeItemData.levels[currentLevel - 1];
			}

			return new PermanentUpgradeItem.UpgradeLevelData();
		}

		/// <summary>
		/// Serialises the object to an XML string and stores it under in_ID as a plain string
		/// entry.
		/// </summary>
		private static void Store<T>(string in_ID, T in_Object)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			StringWriter writer = new StringWriter();
			XmlWriter xmlWriter = XmlWriter.Create(writer);
			serializer.Serialize(xmlWriter, in_Object);

			Store(in_ID, writer.ToString());
		}

		/// <summary>
		/// Returns false with default(T) when no string is stored. Otherwise it deserialises the
		/// XML, and XmlSerializer throws if the text is not a valid T document.
		/// </summary>
		private static bool GetObject<T>(string in_ID, out T out_Object)
		{
			out_Object = default(T);

			string serializedData = GetString(in_ID);

			if (string.IsNullOrEmpty(serializedData) == false)
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				StringReader reader = new StringReader(serializedData);
				XmlReader xmlReader = XmlReader.Create(reader);
				out_Object = (T)serializer.Deserialize(xmlReader);

				return true;
			}

			return false;
		}

		/// <summary>
		/// These public helpers read and write arbitrary keys on the same storage that the typed
		/// methods use.
		/// </summary>
		public static void Store(string in_ID, string in_Value)
		{
			m_Storage.Store(in_ID, in_Value);
		}

		public static void Store(string in_ID, bool in_Value)
		{
			m_Storage.Store(in_ID, in_Value);
		}

		public static string GetString(string in_ID)
		{
			return m_Storage.GetString(in_ID);
		}

		public static bool GetBool(string in_ID)
		{
			return m_Storage.GetBool(in_ID);
		}
	}
}
