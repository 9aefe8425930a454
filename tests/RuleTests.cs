using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.Utils.FSM;
using DorneBex.Utils.PathFinding;
using DorneBex.Utils.SystemTime;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The rules the level jobs rest on (results, stars, unlocks, the early start bonus), played
	/// through the example from saved profiles.
	/// </summary>
	public class LevelRuleTests
	{
		private static string[] Screens(string in_Output)
		{
			return in_Output.Split("== scene ", StringSplitOptions.RemoveEmptyEntries).Skip(in_Output.StartsWith("== scene ") ? 0 : 1).ToArray();
		}

		private static void SaveProfile(GameProcess in_Game, string in_CompletedLevels, string in_MoreStrings = "", string in_MoreInts = "")
		{
			File.WriteAllText(in_Game.PrefsPath, "{\"ints\":{\"FirstTimePlayPressed\":1" + in_MoreInts + "},\"floats\":{},\"strings\":{\"CompletedLevels\":\""
				+ in_CompletedLevels + "\"" + in_MoreStrings + "}}");
		}

		[Fact]
		public void ReplayingALevelKeepsTheBestResultAndARunningCountdownAndRecountsTheStars()
		{
			using (GameProcess game = new GameProcess())
			{
				// The intro done before with 1 star in 20 seconds; its honeydew refills for 1000 s.
				string countdown = "\"Countdown_IntroLevel\":\"" + DateTime.UtcNow.Ticks + ";1000\"";
				SaveProfile(game, "IntroLevel", ",\"LevelCompletionDataIntroLevel\":\"<LevelCompletionData><stars>1</stars>"
					+ "<remainigHoneyPots>8</remainigHoneyPots><playTime>20</playTime></LevelCompletionData>\"," + countdown);
				string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 2", "click Level1/LevelButton.OnClick",
					"click LevelPreviewMenu.OnPlayPressed", "wait 5", "click StartWaveButtonController.OnButtonClicked", "wait 42", "screen",
					"click PauseButtonController.OnPauseButtonClicked", "click PauseMenu.OnExitButtonClicked", "click Yes", "wait 2",
					"click Level1/LevelButton.OnClick", "screen"));

				// 5 pots left of 10 (3 may be lost) in 35 s of 300: the base star and the time star.
				Assert.Contains("level: The Hive (IntroLevel), completed, play time 0:35", screens[0]);
				Assert.Contains("honey pots 5/10", screens[0]);
				Assert.Contains("LevelPreview(Clone)/Unlocked/Stars/Star2/Label: *", screens[1]);
				Assert.DoesNotContain("Stars/Star3", screens[1]);
				// The shorter play time stays; the level is listed once; the running countdown goes on.
				Assert.Contains("LevelPreview(Clone)/Unlocked/PlayTime: 0:20", screens[1]);
				Assert.Contains("\"CompletedLevels\": \"IntroLevel\"", game.Prefs());
				Assert.Contains(countdown.Replace(":", ": "), game.Prefs());
				// The map's star total counts the new star.
				Assert.Contains("LevelSelection(Clone)/StarCount: 2", screens[1]);
			}
		}

		[Fact]
		public void UnlockingAllLevelsGivesThreeStarsEachAndThePackAndLockingThemCountsNone()
		{
			using (GameProcess game = new GameProcess())
			{
				SaveProfile(game, "");
				string[] screens = Screens(game.Play("click MainMenu.UnlockLevelsButtonPressed", "click MainMenu.OnPlayPressed", "wait 2",
					"click Level12/LevelButton.OnClick", "screen", "click LevelPreviewMenu.OnBackPressed", "wait 1",
					"click LevelSelectionMenu.OnBackPressed", "wait 1", "click MainMenu.UnlockLevelsButtonPressed",
					"click MainMenu.OnPlayPressed", "wait 2", "click Level1/LevelButton.OnClick", "screen"));

				// Twelve levels at three stars; with the pack the twelfth (past index 10) opens its preview.
				Assert.Contains("LevelSelection(Clone)/StarCount: 42", screens[0]);
				Assert.Contains("menus: LevelSelection, LevelPreview (active LevelPreview)", screens[0]);
				Assert.Contains("LevelPreview(Clone)/Title: The Kingdom Gate", screens[0]);
				Assert.Contains("LevelPreview(Clone)/Unlocked/Stars/Star3/Label: *", screens[0]);
				// Locked again: the saved results stay, but only listed levels count and show them.
				Assert.Contains("LevelSelection(Clone)/StarCount: 0", screens[1]);
				Assert.DoesNotContain("Level2/", screens[1]);
				Assert.Contains("LevelPreview(Clone)/Unlocked/HoneyPots: ---", screens[1]);
				Assert.Contains("LevelCompletionDataIntroLevel", game.Prefs());
			}
		}

		[Fact]
		public void AnEarlyStartPaysTheTimeLeftAsRoundedHoneydewOnlyOnceHoneydewIsUnlocked()
		{
			using (GameProcess game = new GameProcess())
			{
				// The intro's first wave comes 20 s after the start, at 0.05 honeydew a second. The
				// screen after an early start (the wave still coming before it).
				string Start(float in_Wait)
				{
					string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 2", "click Level1/LevelButton.OnClick",
						"click LevelPreviewMenu.OnPlayPressed", "wait " + in_Wait, "screen", "click StartWaveButtonController.OnButtonClicked", "screen"));
					Assert.Contains("wave 1/2 coming", screens[0]);
					return screens[1];
				}

				// Locked (a first start goes straight into the intro): no bonus for some 15 s.
				string screen = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 8", "click StartWaveButtonController.OnButtonClicked", "screen"))[0];
				Assert.Matches("(?m)wave 1/2 running, .*, honeydew 0\r?$", screen);

				// Unlocked: some 15 s left give 0.77, rounded up; some 4 s give 0.21, rounded down.
				SaveProfile(game, "IntroLevel|HoneyDewForest");
				Assert.Matches("(?m)wave 1/2 running, .*, honeydew 1\r?$", Start(8));
				Assert.Matches("(?m)wave 1/2 running, .*, honeydew 0\r?$", Start(19));
			}
		}

		[Fact]
		public void TheHexMenuOffersTheScorpionTheItemsAndTheUpgradesOnlyOnceTheLevelsThatUnlockThemAreDone()
		{
			using (GameProcess game = new GameProcess())
			{
				// With a dung ball owned: the intro's tile menu, then the menu of a tower built there.
				string[] Menus(string in_CompletedLevels)
				{
					SaveProfile(game, in_CompletedLevels, "", ",\"PremiumItemAmountDungBeetleBall\":1");
					return Screens(game.Play("click MainMenu.OnPlayPressed", "wait 2", "click Level1/LevelButton.OnClick",
						"click LevelPreviewMenu.OnPlayPressed", "wait 5", "tap 3,3", "screen", "click BuildMGTower", "tap 3,3", "screen"));
				}

				// The MG tower's first upgrade is unlocked, its button not yet.
				string[] locked = Menus("IntroLevel|TutorialLevel 1|TutorialLevel 2");
				Assert.DoesNotContain("HexMenu/Scorpion", locked[0]);
				Assert.DoesNotContain("HexMenu/DungBeetleBall", locked[0]);
				Assert.Contains("HexMenu/LevelUp", locked[1]);
				Assert.DoesNotContain("HexMenu/Upgrade", locked[1]);

				// At the start: the upgrades after HoneyDewForest, the scorpion after BorderToKingdom; the ball waits for BeetleWoods.
				string[] unlocked = Menus("IntroLevel|TutorialLevel 1|TutorialLevel 2|HoneyDewForest|Desert|BorderToKingdom");
				Assert.Contains("HexMenu/Scorpion/Label: Scorpion 20 Nectar 20 Pollen", unlocked[0]);
				Assert.DoesNotContain("HexMenu/DungBeetleBall", unlocked[0]);
				Assert.Contains("HexMenu/UpgradeMGTower_Upgrade1/Label: MG Tower I 30 Pollen", unlocked[1]);
			}
		}

		[Fact]
		public void ATapOnTheEnemiesPathOpensNoBuildMenuAndAFreeDesertTileBesideItDoes()
		{
			using (GameProcess game = new GameProcess())
			{
				// The intro's path runs through (2, 2); (3, 2) is free desert beside it.
				string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 6", "tap 2,2", "screen", "tap 3,2", "screen"));
				Assert.DoesNotContain("HexMenu/", screens[0]);
				Assert.Contains("WorldUI/HexMenu/BuildMGTower/Label: MG Tower 20 Pollen", screens[1]);
			}
		}

		[Fact]
		public void AReplayWithMoreHoneyPotsLeftIsTheNewBestResult()
		{
			using (GameProcess game = new GameProcess())
			{
				// The intro done before with 3 pots left in 20 seconds; the replay leaves 5 in 35.
				SaveProfile(game, "IntroLevel", ",\"LevelCompletionDataIntroLevel\":\"<LevelCompletionData><stars>1</stars>"
					+ "<remainigHoneyPots>3</remainigHoneyPots><playTime>20</playTime></LevelCompletionData>\"");
				string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 2", "click Level1/LevelButton.OnClick",
					"click LevelPreviewMenu.OnPlayPressed", "wait 5", "click StartWaveButtonController.OnButtonClicked", "wait 42",
					"click LevelMap", "wait 2", "click Level1/LevelButton.OnClick", "screen"));

				Assert.Contains("LevelPreview(Clone)/Unlocked/HoneyPots: 5/10", screens[0]);
				Assert.Contains("LevelPreview(Clone)/Unlocked/PlayTime: 0:20", screens[0]);
			}
		}
	}

	/// <summary>
	/// Rules of plain game logic, run in this process. One class, so its tests never run at the
	/// same time: the game keeps statics, and PlayerPrefs takes its file from the process-wide
	/// environment. Each test has its own PlayerPrefs file.
	/// </summary>
	[Collection("GameLogic")]
	public class GameLogicRuleTests : IDisposable
	{
		private readonly string m_PrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bees-" + Guid.NewGuid().ToString("N") + ".prefs");

		public GameLogicRuleTests()
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", m_PrefsPath);
		}

		public void Dispose()
		{
			File.Delete(m_PrefsPath);
		}

		[Fact]
		public void PauseReasonsNestAndTheLastToEndBringsBackTheScaleFromBefore()
		{
			// Fast forward; a pause left from before ends as the scale is set.
			Time.timeScale = 1.5f;
			Assert.False(PauseManager.IsPaused());

			PauseManager.SetPauseEnabled(PauseManager.PauseType.GamePaused, true);
			PauseManager.SetPauseEnabled(PauseManager.PauseType.ModalDialog, true);
			PauseManager.SetPauseEnabled(PauseManager.PauseType.ModalDialog, false);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(PauseManager.IsPaused(PauseManager.PauseType.GamePaused));
			Assert.False(PauseManager.IsPaused(PauseManager.PauseType.ModalDialog));
			PauseManager.SetPauseEnabled(PauseManager.PauseType.GamePaused, false);
			Assert.Equal(1.5f, Time.timeScale);
			// Ending a reason that is not active changes nothing.
			PauseManager.SetPauseEnabled(PauseManager.PauseType.ModalDialog, false);
			Assert.Equal(1.5f, Time.timeScale);

			// A scene load sets the scale to 1: the menu's pause ends with it, and the next pause
			// brings back 1.
			PauseManager.SetPauseEnabled(PauseManager.PauseType.NonExclusiveMenu, true);
			Time.timeScale = 1f;
			Assert.False(PauseManager.IsPaused());
			PauseManager.SetPauseEnabled(PauseManager.PauseType.ModalDialog, true);
			PauseManager.SetPauseEnabled(PauseManager.PauseType.ModalDialog, false);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void ASavedCountdownRunsOnWhileTheGameIsClosedAndABrokenOrDeletedOneIsNone()
		{
			// Saved by an earlier run: one started 100 s ago for 240 s, one over, one unreadable.
			long now = DateTime.UtcNow.Ticks;
			File.WriteAllText(m_PrefsPath, "{\"ints\":{},\"floats\":{},\"strings\":{\"Countdown_Running\":\"" + (now - 100 * TimeSpan.TicksPerSecond)
				+ ";240\",\"Countdown_Over\":\"" + (now - 300 * TimeSpan.TicksPerSecond) + ";240\",\"Countdown_Broken\":\"soon;240\"}}");
			LevelFile running = ScriptableObject.CreateInstance<LevelFile>();
			running.id = "Running";
			LevelFile over = ScriptableObject.CreateInstance<LevelFile>();
			over.id = "Over";

			// Whole seconds: the time the test itself takes may cost one.
			Assert.InRange(Countdown.LoadCountdown("Running").GetRemainingSeconds(), 139, 140);
			Assert.Equal(100.0 / 240, Countdown.LoadCountdown("Running").GetNormalizedTimeFill(), 2);
			Assert.True(Countdown.IsLevelCountdownActive(running));
			Assert.Equal(0, Countdown.LoadCountdown("Over").GetRemainingSeconds());
			Assert.Equal(1f, Countdown.LoadCountdown("Over").GetNormalizedTimeFill());
			Assert.False(Countdown.IsLevelCountdownActive(over));
			Assert.Null(Countdown.LoadCountdown("Broken"));
			Assert.Null(Countdown.LoadCountdown("Missing"));

			new Countdown(60).Save("New");
			Assert.InRange(Countdown.LoadCountdown("New").GetRemainingSeconds(), 59, 60);
			Countdown.DeleteSerializedCountdown("Running");
			Assert.Null(Countdown.LoadCountdown("Running"));
			Assert.False(Countdown.IsLevelCountdownActive(running));
		}

		// A unit's AI as the unit prefabs hold it: the controller with its animator and the state
		// machine with an idle default state, on a child of the unit.
		private static UnitAIController AIController()
		{
			Host.Reset();
			GameObject ai = new GameObject("AI");
			ai.transform.SetParent(new GameObject("WorkerBee").transform);
			ai.SetActive(false);
			UnitAIController controller = ai.AddComponent<UnitAIController>();
			Host.SetField(controller, "m_Animator", ai.AddComponent<Animator>());
			Host.SetField(ai.AddComponent<StackFSM>(), "m_DefaultState", ai.AddComponent<UnitAIFSMState>());
			ai.SetActive(true);
			return controller;
		}

		// A task that counts the frames it is ticked.
		private class CountingTask : UnitAIController.TaskCommand
		{
			public int m_Updates;

			public override void Execute(UnitAIController in_AIController)
			{
			}

			public override void StopTask()
			{
			}

			public override void Update()
			{
				m_Updates++;
			}
		}

		[Fact]
		public void AResetUnitTicksItsStoppedTaskNoMore()
		{
			UnitAIController controller = AIController();
			CountingTask task = new CountingTask();
			controller.ExecuteTaskCommand(task);
			Host.Run(0.1f);
			Assert.Equal(3, task.m_Updates);

			controller.Reset();
			Host.Run(0.1f);
			Assert.Equal(3, task.m_Updates);
		}

		[Fact]
		public void AUnitInTheWinStateCheersOnceAfterItsDelay()
		{
			UnitAIController controller = AIController();
			GameObject ai = controller.gameObject;

			// The delay is up to 3 seconds; the Win trigger then comes once, not again each frame.
			controller.ExecuteTaskCommand(new UnitAIController.SetStateTaskCommand<WinState>());
			Host.Run(3.5f);
			Assert.True(controller.animator.GetBool("Win"));
			controller.animator.ResetTrigger("Win");
			Host.Run(3.5f);
			Assert.False(controller.animator.GetBool("Win"));

			// Entered again and left for another state before its delay is up: no late Win.
			UnityEngine.Random.seed = 1;
			controller.ExecuteTaskCommand(new UnitAIController.SetStateTaskCommand<WinState>());
			Host.Step();
			ai.GetComponent<StackFSM>().PushState<UnitAIFSMState>();
			Host.Run(3.5f);
			Assert.False(controller.animator.GetBool("Win"));
		}

		[Fact]
		public void PathsGoAroundTerrainIntoABlockedGoalAndAreEmptyWhenWalledOff()
		{
			HexGrid grid = new GameObject("Grid").AddComponent<HexGrid>();
			grid.Initialise(5, 5);
			AxialCoords start = AxialCoords.FromOffsetCoords(new OffsetCoords(2, 0));
			AxialCoords goal = AxialCoords.FromOffsetCoords(new OffsetCoords(2, 4));
			AxialCoords gap = AxialCoords.FromOffsetCoords(new OffsetCoords(0, 2));
			// Row 2 is terrain but for its first tile; the goal is terrain too; the gap lies on another
			// path, which enemies may share.
			for (int column = 1; column < 5; column++)
			{
				grid.AddBlockFlags(new OffsetCoords(column, 2), BlockFlags.BLOCKED_BY_TERRAIN);
			}
			grid.AddBlockFlags(goal, BlockFlags.BLOCKED_BY_TERRAIN);
			grid.AddBlockFlags(gap, BlockFlags.BLOCKED_BY_PATH);

			List<Tile> path = grid.GetPath(start, goal, BlockFlags.BLOCKED_BY_TERRAIN);
			Assert.Equal(start, path.First().coords);
			Assert.Equal(goal, path.Last().coords);
			Assert.Contains(path, t => t.coords == gap);
			Assert.Equal(HexGridUtils.GetDistance(start, gap) + HexGridUtils.GetDistance(gap, goal) + 1, path.Count);
			for (int i = 1; i < path.Count; i++)
			{
				Assert.Equal(1, HexGridUtils.GetDistance(path[i - 1].coords, path[i].coords));
			}
			Assert.All(path.Take(path.Count - 1), t => Assert.False(grid.IsTileBlocked(t.coords, BlockFlags.BLOCKED_BY_TERRAIN)));

			// Walled off, or a goal off the grid: no path.
			grid.AddBlockFlags(gap, BlockFlags.BLOCKED_BY_TERRAIN);
			Assert.Empty(grid.GetPath(start, goal, BlockFlags.BLOCKED_BY_TERRAIN));
			Assert.Empty(grid.GetPath(start, new AxialCoords(9, 9), 0));
		}

		// A fresh start of the example's game, in this process, with its scenes and prefabs as built.
		private static void Restart()
		{
			Host.Reset();
			Example.Scenes.Register();
		}

		private static Level PlayIntro()
		{
			Restart();
			Host.LoadScene("menu");
			Host.Step();
			UnityEngine.Object.FindObjectOfType<DorneBex.BaF.UI.MainMenu>().OnPlayPressed();
			Host.Run(6f);
			return Level.Instance();
		}

		private class EarlyParamsReader : MonoBehaviour
		{
			private void Awake()
			{
				Assert.NotNull(GameParams.globalParameters);
			}
		}

		[Fact]
		public void GameParamsReadBeforeItsAwakeStaysTheKeptInstance()
		{
			Restart();
			// The menu scene with a script ahead of GameParams that reads it in its Awake.
			Host.RegisterScene("EarlyParams", () =>
			{
				new GameObject("Reader").AddComponent<EarlyParamsReader>();
				Example.MenuScene.Build();
			});
			Host.LoadScene("EarlyParams");
			Host.Step();
			Assert.Empty(Host.Exceptions);
			Assert.NotNull(GameParams.globalParameters);
		}

		[Fact]
		public void TheHarvestRateSumsEveryTransferOfItsInterval()
		{
			Level level = PlayIntro();
			// Two loads of 10 pollen in one frame, half a second before the 5 s interval ends.
			Host.SetField(level, "m_HarvestRateTimer", 0.5f);
			for (int i = 0; i < 2; i++)
			{
				ResourceContainer load = new GameObject("Load").AddComponent<ResourceContainer>();
				load.ChangeResourceCapacity(FieldResource.ResourceType.Pollen, 10f);
				load.SetAvailableResources(FieldResource.ResourceType.Pollen, 10f);
				level.TransferHarvestedResources(load);
			}
			Host.Run(0.6f);
			Assert.Equal(4f, level.currentHarvestRate.pollen, 2);
		}

		[Fact]
		public void AFlyToWithZoomWhilePausedArrivesAtItsDistance()
		{
			PlayIntro();
			GameCam cam = GameCam.Instance();
			int finished = 0;
			cam.OnAutoMovementFinished += () => finished++;
			PauseManager.SetPauseEnabled(PauseManager.PauseType.GamePaused, true);
			try
			{
				cam.MoveTo(cam.pivotPosition + new Vector3(1f, 0f, 0f), false, true, 10f);
				Host.Run(3f);
			}
			finally
			{
				PauseManager.SetPauseEnabled(PauseManager.PauseType.GamePaused, false);
			}
			Assert.Equal(1, finished);
			Assert.Equal(10f, cam.distanceToPivot, 0);
		}

		[Fact]
		public void ALevelOnTheScenesOwnGridStartsWithTheScenesConfig()
		{
			Level level = PlayIntro();
			// The scene holds the level's grid and config, and no level file is queued.
			Singleton<LevelManager>.Instance.AutoLoadLevel(null);
			level.levelFile = null;
			Host.Exceptions.Clear();
			Level own = UnityEngine.Object.Instantiate(level.gameObject).GetComponent<Level>();
			Assert.Empty(Host.Exceptions);
			Assert.True(own.running);
			Assert.Equal(Level.Instance(), own);
		}

		private class CountingState : DorneBex.Utils.FSM.FSMState
		{
			public int entered;

			public override void OnEnter()
			{
				entered++;
			}

			public override void OnUpdate()
			{
			}

			public override void OnExit()
			{
			}
		}

		[Fact]
		public void ClearingTheStateStackEntersTheDefaultStateAgain()
		{
			GameObject unit = new GameObject("Unit");
			unit.SetActive(false);
			CountingState idle = unit.AddComponent<CountingState>();
			DorneBex.Utils.FSM.StackFSM fsm = unit.AddComponent<DorneBex.Utils.FSM.StackFSM>();
			Host.SetField(fsm, "m_DefaultState", idle);
			unit.SetActive(true);
			fsm.PushState<CountingState>();
			fsm.PushState<CountingState>();
			Assert.Equal(1, idle.entered);

			fsm.Clear();
			Assert.Same(idle, fsm.GetCurrentState());
			Assert.Equal(2, idle.entered);
		}

		[Fact]
		public void TheCloudsHideOnA16To9ScreenWhateverTheDecimalSeparator()
		{
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				GameObject camera = new GameObject("Camera");
				camera.tag = "MainCamera";
				camera.AddComponent<Camera>();
				GameObject cloud = new GameObject("Cloud");
				GameObject sky = new GameObject("Sky");
				sky.SetActive(false);
				Host.SetField(sky.AddComponent<AnimateCloudMaterial>(), "m_Clouds", new[] { cloud });
				sky.SetActive(true);
				Host.Step();
				Assert.False(cloud.activeSelf);
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}

		// A tutorial event that may run again, so nothing is stored for it.
		private class AnyTutorialEvent : TutorialEvent
		{
			public AnyTutorialEvent()
			{
				m_TriggerOnlyOnce = false;
			}

			protected override void Register()
			{
			}

			protected override void Unregister()
			{
			}
		}

		private static RuntimeAnimatorController Sequence(string in_Name, params BaseState[] in_Steps)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			controller.name = in_Name;
			for (int i = 0; i < in_Steps.Length; i++)
			{
				RuntimeAnimatorController.State state = controller.AddState("Step" + i, in_Steps[i]);
				if (i > 0)
				{
					controller.AddTransition(controller.states[i - 1], "Next", state);
				}
			}
			return controller;
		}

		[Fact]
		public void TutorialsQueuedDuringATalkAllStartOnceItEndsAndAFinishedSequenceIsRemoved()
		{
			Host.Reset();
			ScriptSequence prefab = Host.Prefab(() =>
			{
				GameObject root = new GameObject("ScriptSequence");
				root.AddComponent<Animator>();
				return root.AddComponent<ScriptSequence>();
			});
			GameObject manager = new GameObject("ScriptSequenceManager");
			Host.SetField(manager.AddComponent<ScriptSequenceManager>(), "m_ScriptSequencePrefab", prefab);
			// The level's sequence: a step that may not be interrupted until the wave starts, then play on.
			WaitForInteractionState talk = ScriptableObject.CreateInstance<WaitForInteractionState>();
			Host.SetField(talk, "m_Interaction", InteractionType.StartWave);
			Host.SetField(talk, "m_Interuptable", false);
			ScriptSequenceManager.SetLevelScriptSequence_(Sequence("Level", talk, ScriptableObject.CreateInstance<PlayOnState>()));
			Host.Run(0.1f);

			// Two tutorials wait for the step; both start once it ends.
			ScriptSequenceManager.SetTutorialEventControllerActive(Sequence("Tutorial1", ScriptableObject.CreateInstance<PlayOnState>()), new AnyTutorialEvent());
			ScriptSequenceManager.SetTutorialEventControllerActive(Sequence("Tutorial2", ScriptableObject.CreateInstance<PlayOnState>()), new AnyTutorialEvent());
			Assert.Equal(1, manager.transform.childCount);
			manager.GetComponentInChildren<ScriptSequence>().ValidateInteraction(InteractionType.StartWave, new InteractionData());
			Host.Run(0.5f);
			Assert.Equal(3, manager.transform.childCount);

			// Finished, each tutorial leaves with its object; the level's sequence stays.
			ScriptSequenceManager.ControllerFinished();
			ScriptSequenceManager.ControllerFinished();
			Host.Step();
			Assert.Equal(1, manager.transform.childCount);
			Assert.Equal("Level", manager.transform.GetChild(0).name);
		}

		[Fact]
		public void ATaskShownBeforeTheDelayedHideOfTheTaskDoneStaysShown()
		{
			Host.Reset();
			T Child<T>(GameObject in_Parent, string in_Name) where T : Component
			{
				GameObject child = new GameObject(in_Name);
				child.transform.SetParent(in_Parent.transform);
				return child.AddComponent<T>();
			}
			PlayerTaskEntryController line = Host.Prefab(() =>
			{
				GameObject entry = new GameObject("PlayerTaskEntry");
				entry.AddComponent<RectTransform>();
				entry.AddComponent<Animator>();
				PlayerTaskEntryController controller = entry.AddComponent<PlayerTaskEntryController>();
				Host.SetField(controller, "m_CheckedImage", Child<Image>(entry, "Checked"));
				Host.SetField(controller, "m_Label", Child<Text>(entry, "Label"));
				return controller;
			});
			GameObject tasks = new GameObject("PlayerTasks");
			tasks.SetActive(false);
			tasks.AddComponent<Animator>();
			Animator.RegisterEvent(tasks, "Hide", "OnHideAnimationEnded", 0.2f);
			PlayerTaskOverviewController overview = tasks.AddComponent<PlayerTaskOverviewController>();
			Host.SetField(overview, "m_LinePrefab", line);
			Host.SetField(overview, "m_ContentRoot", Child<RectTransform>(tasks, "Content"));
			tasks.SetActive(true);

			// The next task comes before the done one's hide, 1 s later, is due.
			overview.Show("Start the first wave.");
			Host.Run(0.5f);
			overview.MarkTaskAsDone(1f);
			overview.Show("Build a tower.");
			Host.Run(2f);
			Assert.Equal("Build a tower.", tasks.GetComponentInChildren<PlayerTaskEntryController>(true).text);
		}

		[Fact]
		public void AHighlightAskedForBeforeTheFirstFrameCentresOnTheBoundsSeenAtAnAngle()
		{
			Host.Reset();
			GameObject view = new GameObject("Camera");
			view.tag = "MainCamera";
			view.transform.rotation = Quaternion.Euler(40f, 30f, 0f);
			Camera camera = view.AddComponent<Camera>();
			GameObject bee = new GameObject("Bee");
			bee.transform.position = view.transform.rotation * new Vector3(2f, 1f, 10f);
			bee.transform.localScale = new Vector3(2f, 1f, 3f);
			bee.AddComponent<MeshRenderer>();
			GameObject highlight = new GameObject("Highlight");
			highlight.AddComponent<Canvas>();
			RawImage image = highlight.AddComponent<RawImage>();
			highlight.AddComponent<HighlightController>();

			// Asked for before any frame ran; the centre of the bounds' eight corners on screen.
			HighlightController.Instance.GetGameObjectHighlight(bee, 0.5f);
			Bounds bounds = bee.GetComponent<Renderer>().bounds;
			float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
			for (int corner = 0; corner < 8; corner++)
			{
				Vector3 screen = camera.WorldToScreenPoint(new Vector3((corner & 1) == 0 ? bounds.min.x : bounds.max.x,
					(corner & 2) == 0 ? bounds.min.y : bounds.max.y, (corner & 4) == 0 ? bounds.min.z : bounds.max.z));
				minX = Math.Min(minX, screen.x);
				maxX = Math.Max(maxX, screen.x);
				minY = Math.Min(minY, screen.y);
				maxY = Math.Max(maxY, screen.y);
			}
			// The first highlight takes the last free slot, the second.
			Vector4 position = image.material.GetVector("_Position2");
			Assert.Equal((minX + maxX) / 2f / Screen.width, position.x, 4);
			Assert.Equal((minY + maxY) / 2f / Screen.height, position.y, 4);
		}
	}

	/// <summary>
	/// The shop's rules: an unlock takes its price.
	/// </summary>
	public class ShopRuleTests
	{
		[Fact]
		public void TheLevelPackIsPaidForAndOpensTheTwelfthLevel()
		{
			using (GameProcess game = new GameProcess())
			{
				File.WriteAllText(game.PrefsPath, "{\"ints\":{\"FirstTimePlayPressed\":1},\"floats\":{},\"strings\":{\"CompletedLevels\":\"IntroLevel|TutorialLevel 1|"
					+ "TutorialLevel 2|HoneyDewForest|Desert|BorderToKingdom|BeetleWoods|SunnyMeadows|RiverBank|HornetHills|RambeeRises\"}}");
				string output = game.Play("click MainMenu.AddHoneyDewButtonPressed", "click MainMenu.OnShopPressed", "wait 1", "click LevelPackTab",
					"click UnlockLevelPack", "click Yes", "screen", "click ShopMenu.OnBackPressed", "wait 1",
					"click MainMenu.OnPlayPressed", "wait 2", "click Level12/LevelButton.OnClick", "screen");

				Assert.Contains("wallet: honeydew 500,", output);
				Assert.Contains("LevelPackContent/LevelPackage/Unlocked/Label: Unlocked", output);
				Assert.Contains("\"LevelPackagePurchased\": 1", game.Prefs());
				Assert.Contains("LevelPreview(Clone)/Title: The Kingdom Gate", output);
			}
		}
	}
}
