/*
 * Defines the serialized data a level asset carries (grid, spawn points, factories, towers, waves,
 * rating limits and unlock links) and the singleton that loads a level. LoadLevel starts loading
 * the "main" scene in the background with activation held back and opens the loading screen.
 * Update waits until the load is ready and a minimum time has passed, then fades the screen out,
 * and the fade-complete handler lets the scene activate. The level being loaded is kept in a
 * static field, so it survives the scene change and can be read through levelToLoad.
 */
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.Utils;
using System.Collections;
using System.IO;
using System.Xml.Schema;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DorneBex.BaF.Config;
using DorneBex.BaF.Units;
using System.Collections.Generic;
using DorneBex.BaF.Game;
using Path = DorneBex.Utils.PathFinding.Path;
using Tile = DorneBex.Utils.PathFinding.Tile;
using DorneBex.BaF;
using DorneBex.Utils.SystemTime;

namespace DorneBex.BaF.Game
{
    [System.Serializable]
    public class UnitSpawnData
    {
        public UnitManager.UnitType unitType;
        public Level.Strengh strengh;
        public float delay;
        public int amount;
        public float spawnInterval;
        public int spawnPoint = 1; //for migration purpose
    }

    [System.Serializable]
    public class WaveConfig
    {
        public Level.WaveDifficulty difficulty;
		[Tooltip ("Number of spawn points active during this wave.")]
        public UnitSpawnData[] subWaves;
        public float delay = 60;
    }

    [System.Serializable]
    public class LevelConfig
    {
        public int inititialHealthPoints;
        public int honeyDewAmount;
        public ResourcePackage initialResources;
        public ResourcePackage initialResourceCapacities;
        public UnitManager.UnitType[] unlockedTowers;
        public WaveConfig[] waves;
    }

    [System.Serializable]
    public class SpawnPointData
    {
        public enum SpawnPointType
        {
            Hill,
            HornetHive,
            BeeGate,
			ZombeeHood,
			HornetHQ
        }

        public AxialCoords spawnPosition;
        public List<Tile> path;
        public SpawnPointType type = SpawnPointType.HornetHive;
    }

    [System.Serializable]
    public class FactoryData
    {
        public AxialCoords position;
        public int startLevel;
        public float startDelay;
        public float buildTimeFactor = 1.0f;
        public bool automaticPesticideIncrease = true;
    }

    [System.Serializable]
    public class TowerData
    {
        public AxialCoords coords;
        public UnitManager.UnitType type;
        public int level;
        public bool beeInside;
    }

    [System.Serializable]
    public struct LevelRatingCriteria
    {
        public int maxCapturedBees;
        public int maxPlayTime;
        public int maxLostHoneyPots;

        /// <summary>
        /// The allowed lost pots are subtracted from the current level's maximum health; for
        /// example, 10 maximum and 3 allowed losses give 7.
        /// </summary>
        public int minRemainingHoneyPots
        {
            get { return Level.Instance().maxHealthPoints - maxLostHoneyPots; }
        }
    }

    [System.Serializable]
    public class LevelFile : ScriptableObject
    {
        public string title; //display name of the level
        public string id; //internal level ID
        public LevelFile[] predecessors;
        /// <summary>
        /// Successor links form the level graph that GetLevelIndexRecursively walks from the start
        /// level.
        /// </summary>
        public LevelFile[] successors;
        public int levelNumber;
        public byte[] hexGridData;
        public int hexGridWidth, hexGridHeight;
        public AxialCoords hivePosition;
        public AxialCoords[] spawnPointPositions;
        public SpawnPointData[] spawnPoints; //for migration reasons
        public FactoryData[] factoryData;
        public PesticideData[] pesticideTargets; //for migration reasons
        public TowerData[] towers;
        public LevelConfig config;
        public RuntimeAnimatorController scriptSequence;
        public DorneBex.BaF.Hex.AxialCoords[] dungBeetleBallPositions;
        public AxialCoords[] zombeeHoodPositions;
        public LevelRatingCriteria ratingCriteria;
        public int starsToUnlock;
		public HexTile.TileType borderEdgeTileType = HexTile.TileType.Forest;
		public HexTile.TileType[] borderTileTypes = new HexTile.TileType[]{ HexTile.TileType.Forest };
		public int honeyBeeStartCount = 1;
        public int honeyDewRegenerateSeconds = 4 * 60; // 4 Minutes
		public bool firework = true;
	}

    public class LevelManager : Singleton<LevelManager>
    {
        [SerializeField]
        private LevelFile m_StartLevel;

        [SerializeField]
        private LevelFile[] m_Levels;

        private AsyncOperation m_AsyncLoadingOperation;

        [SerializeField]
        private float m_MinLoadingTime = 3;
        private float m_ElapsedLoadingTime;

        private static LevelFile g_LevelToLoad = null;
        private static bool g_AutoLoadLevel = false;

		/// <summary>
		/// Runs only while a load started by LoadLevelRoutine is pending. With scene activation
		/// disabled, Unity holds progress at 0.9, so that value counts as ready just as isDone
		/// does.
		/// </summary>
		private void Update ()
		{
            if (m_AsyncLoadingOperation != null)
            {
                m_ElapsedLoadingTime += Time.unscaledDeltaTime;

                if (m_AsyncLoadingOperation.isDone || 
                    m_AsyncLoadingOperation.progress >= 0.9f)
                {
					// Keeps the loading screen up for at least m_MinLoadingTime unscaled seconds,
					// 3 by default, even when the scene loads faster.
					if (m_ElapsedLoadingTime >= m_MinLoadingTime)
                    {
                        ScreenFader.FadeOut();
                        // Removing before adding keeps a single subscription, even though this
                        // branch repeats every frame until the fade completes.
                        ScreenFader.OnFadeComplete -= HandleScreenFadeComplete;
                        ScreenFader.OnFadeComplete += HandleScreenFadeComplete;
                    }
                }
            }
        }

        private void OnDestroy()
        {
            // Clears the singleton reference so the static loadingProgress reports 1 instead of
            // reading a destroyed manager.
            g_Instance = null;
        }

        private void OnLevelWasLoaded(int in_Level)
        {
            try
            {
                StartCoroutine(LevelWasLoadedRoutine());
            }
            catch (System.Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        private IEnumerator LevelWasLoadedRoutine()
		{
			yield return new WaitForEndOfFrame ();
		
			// Only a load of the menu scene triggers the pending auto-load, and the flag is
			// cleared first so it fires once.
			if (SceneManager.GetActiveScene().name == "menu" &&
				g_AutoLoadLevel)
			{
				g_AutoLoadLevel = false;
				StartCoroutine (LoadLevelDelayed ());
			}
		}

        private IEnumerator LoadLevelDelayed()
        {
            // The wait is unscaled, so it runs out even when the time scale is 0.
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.25f));

			LoadLevel (g_LevelToLoad);
		}

        /// <summary>
        /// Takes effect on the next load of the menu scene, through OnLevelWasLoaded; nothing is
        /// loaded here.
        /// </summary>
        public void AutoLoadLevel(LevelFile in_LevelFile)
        {
			g_AutoLoadLevel = true;
            g_LevelToLoad = in_LevelFile;
        }

        public void LoadLevel(LevelFile in_LevelFile, bool in_LoadMenuScene = false)
        {
            StartCoroutine(LoadLevelRoutine(in_LevelFile, in_LoadMenuScene));
        }

        /// <summary>
        /// A null level file does nothing. With in_LoadMenuScene, the menu scene is loaded
        /// synchronously first and a frame passes before the main scene load starts.
        /// </summary>
        private IEnumerator LoadLevelRoutine(LevelFile in_LevelFile, bool in_LoadMenuScene)
        {
            if(in_LevelFile != null)
            {
                if (in_LoadMenuScene)
                {
                    SceneManager.LoadScene("menu");
                    yield return new WaitForEndOfFrame();
                }

                g_LevelToLoad = in_LevelFile;

                m_AsyncLoadingOperation = SceneManager.LoadSceneAsync("main");
                m_ElapsedLoadingTime = 0f;
                // Holding activation keeps the loaded scene inactive until
                // HandleScreenFadeComplete releases it after the fade-out.
                m_AsyncLoadingOperation.allowSceneActivation = false;

                MenuManager.Instance().OpenMenu(MenuID.LoadingScreen);
            }
        }

        /// <summary>
        /// Returns the depth of the level in the successor graph counted from the start level, or
        /// -1 if it is not reachable.
        /// </summary>
        public int GetLevelIndex(LevelFile in_LevelFile)
        {
            return (GetLevelIndexRecursively(in_LevelFile, m_StartLevel, 0));
        }

        /// <summary>
        /// A linear search of m_Levels by id; returns null when none matches.
        /// </summary>
        public LevelFile GetLevelData(string in_LevelName)
        {
            for(int i = 0; i < m_Levels.Length; i++)
            {
                if(m_Levels[i].id == in_LevelName)
                {
                    return m_Levels[i];
                }
            }

            return null;
        }

        /// <summary>
        /// A depth-first search by id along successors, adding one per link, where the first match
        /// found wins. For example, with start A whose successors are B and C, A is 0, C is 1, and
        /// a level reached only through B's successors is 2. Returns -1 when either argument is
        /// null or no branch matches.
        /// </summary>
        private int GetLevelIndexRecursively(LevelFile in_LevelFile, LevelFile in_CurrentLevelFile, int in_CurrentIndex)
        {
            if(in_LevelFile == null || in_CurrentLevelFile == null)
            {
                return -1;
            }

            if(in_CurrentLevelFile.id == in_LevelFile.id)
            {
                return in_CurrentIndex;
            }
            else
            {
                if(in_CurrentLevelFile.successors.Length > 0)
                {
                    for(int i = 0; i < in_CurrentLevelFile.successors.Length; i++)
                    {
                        int result = GetLevelIndexRecursively(in_LevelFile, in_CurrentLevelFile.successors[i], in_CurrentIndex + 1);
                        if(result != -1)
                        {
                            return result;
                        }
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// Unsubscribes first so a later fade does not re-enter, then activates the scene and
        /// clears the operation, which also stops Update's loading branch.
        /// </summary>
        private void HandleScreenFadeComplete()
        {
            try
            {
                ScreenFader.OnFadeComplete -= HandleScreenFadeComplete;

                m_AsyncLoadingOperation.allowSceneActivation = true;
                m_AsyncLoadingOperation = null;

                MenuManager.Instance().CloseAllMenus();
            }
            catch (System.Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        public LevelFile startLevel { get { return (m_StartLevel); } }
        public LevelFile[] levels { get { return (m_Levels); } }
        /// <summary>
        /// Progress of the pending background load, which holds at 0.9 until activation; it is 1
        /// when nothing is loading or no manager exists.
        /// </summary>
        public static float loadingProgress
        {
            get
            {
                if (g_Instance != null &&
                    g_Instance.m_AsyncLoadingOperation != null)
                {
                    return (g_Instance.m_AsyncLoadingOperation.progress);
                }

                return (1);
            }
        }

        public static LevelFile levelToLoad { get { return (g_LevelToLoad); } }
    }
}
