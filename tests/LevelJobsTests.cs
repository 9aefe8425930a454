using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The level jobs J6 to J9 and J13, played through the example as a player does. Some start from
	/// a saved profile: the PlayerPrefs file a player's earlier games would have left.
	/// </summary>
	public class LevelJobsTests
	{
		private const string MapButton = "LevelSelection(Clone)/Map/";

		// The screens the commands asked for, in order.
		internal static string[] Screens(string in_Output)
		{
			return in_Output.Split("== scene ", StringSplitOptions.RemoveEmptyEntries).Skip(in_Output.StartsWith("== scene ") ? 0 : 1).ToArray();
		}

		internal static string Line(string in_Screen, string in_Start)
		{
			return (in_Screen.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(in_Start)) ?? "").TrimEnd('\r');
		}

		// A profile that has played before (Play opens the map) with these levels completed, and the
		// given extra PlayerPrefs strings.
		private static void SaveProfile(GameProcess in_Game, string in_CompletedLevels, string in_MoreStrings = "")
		{
			File.WriteAllText(in_Game.PrefsPath, "{\"ints\":{\"FirstTimePlayPressed\":1},\"floats\":{},\"strings\":{\"CompletedLevels\":\""
				+ in_CompletedLevels + "\"" + in_MoreStrings + "}}");
		}

		[Fact]
		public void J6_LevelMapShowsCompletedUnlockedAndLockedLevelsAndTheStarTotal()
		{
			using (GameProcess game = new GameProcess())
			{
				SaveProfile(game, "IntroLevel|TutorialLevel 1");
				string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 2", "screen", "click LevelSelectionMenu.OnBackPressed", "wait 1", "screen"));

				Assert.Contains("(active LevelSelection)", screens[0]);
				Assert.Contains("StarCount: 2", screens[0]);
				// Completed: the number and its stars (the intro shows none); unlocked: the number;
				// locked: nothing.
				Assert.Contains(MapButton + "Level1/ButtonAnchor/LevelButton(Clone)/Label: 1", screens[0]);
				Assert.DoesNotContain("Level1/ButtonAnchor/LevelButton(Clone)/Stars", screens[0]);
				Assert.Contains(MapButton + "Level2/ButtonAnchor/LevelButton(Clone)/Stars/Star1/Label: *", screens[0]);
				Assert.Contains(MapButton + "Level3/ButtonAnchor/LevelButton(Clone)/Label: 3", screens[0]);
				Assert.DoesNotContain("Level3/ButtonAnchor/LevelButton(Clone)/Stars", screens[0]);
				Assert.DoesNotContain("Level4/", screens[0]);
				Assert.Contains("menus: MainMenu (active MainMenu)", screens[1]);
			}
		}

		[Fact]
		public void J7_PreviewShowsTheLevelOrTheStarsItNeedsOrTheLevelPackPromptAndPlayLoads()
		{
			using (GameProcess game = new GameProcess())
			{
				// Ten levels completed, the fourth refilling its honeydew for 240 seconds from now.
				string levels = "IntroLevel|TutorialLevel 1|TutorialLevel 2|HoneyDewForest|Desert|BorderToKingdom|BeetleWoods|SunnyMeadows|RiverBank|HornetHills";
				SaveProfile(game, levels, ",\"Countdown_HoneyDewForest\":\"" + DateTime.UtcNow.Ticks + ";240\"");
				string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 2",
					"click Level4/LevelButton.OnClick", "screen", "click LevelPreviewMenu.OnBackPressed", "wait 1",
					"click Level11/LevelButton.OnClick", "screen", "click LevelPreviewMenu.OnBackPressed", "wait 1",
					"click Level2/LevelButton.OnClick", "click LevelPreviewMenu.OnPlayPressed", "wait 4", "screen"));

				Assert.Contains("LevelPreview(Clone)/Title: Honeydew Forest", screens[0]);
				Assert.Contains("LevelPreview(Clone)/Unlocked/HoneyPots: 0/8", screens[0]);
				Assert.Contains("LevelPreview(Clone)/Unlocked/Stars/Star1/Label: *", screens[0]);
				Assert.Contains("HoneyDewRegenerating/Text: Honeydew refills in", screens[0]);
				Assert.Matches("HoneyDewRegenerating/Countdown: 00:0[34]:", screens[0]);
				Assert.Contains("Play", Line(screens[0], "buttons:"));
				// Ten levels give 10 stars; the eleventh needs 21.
				Assert.Contains("LevelPreview(Clone)/Title: Rambee Rises", screens[1]);
				Assert.Contains("LevelPreview(Clone)/Locked/RequiredStars: 21", screens[1]);
				Assert.DoesNotContain("Play", Line(screens[1], "buttons:"));
				Assert.Contains("level: First Defence (TutorialLevel 1), running", screens[2]);

				// With the eleventh completed the twelfth opens, past index 10: without the level pack
				// the prompt opens instead of the preview.
				SaveProfile(game, levels + "|RambeeRises");
				screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 2", "click Level12/LevelButton.OnClick", "screen"));
				Assert.Contains("menus: LevelSelection, PurchaseLevelPack (active PurchaseLevelPack)", screens[0]);
			}
		}

		[Fact]
		public void J8_LoadingShowsATipThenTheLevelIsBuiltFromItsFile()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 1", "screen", "wait 4", "screen"));

				Assert.StartsWith("menu,", screens[0]);
				Assert.Contains("(active LoadingScreen)", screens[0]);
				Assert.Matches("LoadingScreen\\(Clone\\)/Tip: [A-Z][^/]+\\.", screens[0]);
				Assert.Contains("LoadingScreen(Clone)/Loading: Loading", screens[0]);
				Assert.StartsWith("main,", screens[1]);
				Assert.Contains("level: The Hive (IntroLevel), running", screens[1]);
				Assert.Contains("HUD: honey pots 10/10, wave 1/2 coming, waves left 2, nectar 50, pollen 30", screens[1]);
				// The grid from the file: the spawn point on row 0, the hive on row 5, the start bee beside it.
				Assert.Contains("r0  q0   F F F S F F F", screens[1]);
				Assert.Contains("r5  q-2   p p . H . . .", screens[1]);
				Assert.Contains("r6  q-3  F p . b . F F", screens[1]);
				// The file has no path, so it was searched around the mountains to the hive.
				Assert.Contains("spawn point (3, 0), path: (3, 0) (2, 1) (2, 2) (2, 3) (1, 4) (1, 5)", screens[1]);
				Assert.Contains("unit: WorkerBee at (0, 6)", screens[1]);
				Assert.Contains("StartWaveButton, PauseButton, FastForwardButton", Line(screens[1], "buttons:"));
			}
		}

		[Fact]
		public void J9_WavesWalkToTheHiveStealHoneyAndAnEmptyHiveFailsTheLevel()
		{
			using (GameProcess game = new GameProcess())
			{
				// The intro: started early, the first wave's two fleas walk the path and take two pots;
				// the second wave comes by itself and the level ends with five pots left.
				string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 5",
					"click StartWaveButtonController.OnButtonClicked", "wait 3", "screen", "wait 9", "screen", "wait 30", "screen"));

				Assert.Contains("wave 1/2 running", screens[0]);
				string path = Line(screens[0], "spawn point (3, 0), path: ");
				Assert.All(screens[0].Split('\n').Where(l => l.StartsWith("unit: Enemy_Flea")), l => Assert.Contains(l.Split(" at ")[1].Split(", health")[0], path));
				Assert.Equal(2, screens[0].Split('\n').Count(l => l.StartsWith("unit: Enemy_Flea")));
				Assert.DoesNotContain("StartWaveButton", Line(screens[0], "buttons:"));
				Assert.Contains("honey pots 8/10, wave 2/2 coming, waves left 1", screens[1]);
				Assert.DoesNotContain("unit: Enemy_Flea", screens[1]);
				Assert.Contains("StartWaveButton", Line(screens[1], "buttons:"));
				Assert.Contains("level: The Hive (IntroLevel), completed", screens[2]);
				Assert.Contains("honey pots 5/10, all 2 waves done", screens[2]);

				// With honeydew unlocked, an early start pays a bonus; three pots don't last the wave.
				SaveProfile(game, "IntroLevel|HoneyDewForest");
				screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 2", "click Level2/LevelButton.OnClick",
					"click LevelPreviewMenu.OnPlayPressed", "wait 5", "click SkipDialogButton", "wait 0.2", "click StartWaveButtonController.OnButtonClicked", "wait 20", "screen"));

				Assert.Contains("level: First Defence (TutorialLevel 1), lost", screens[0]);
				Assert.Contains("HUD: honey pots 0/3", screens[0]);
				Assert.Contains("honeydew 1", screens[0]);
			}
		}

		[Fact]
		public void J13_PauseResumeFastForwardFocusRestartAndExit()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 5",
					"click GameLoop.ToggleFastForward", "screen",
					"key Escape", "click GameLoop.ToggleFastForward", "screen",
					"click PauseMenu.OnResumeButtonClicked", "wait 1", "screen",
					"focus off", "screen", "focus on", "key Escape", "wait 1",
					"click PauseButtonController.OnPauseButtonClicked", "click PauseMenu.OnRestartButtonClicked", "screen",
					"click Yes", "wait 0.5", "screen", "wait 3.5", "screen",
					"click PauseButtonController.OnPauseButtonClicked", "click PauseMenu.OnExitButtonClicked", "click Yes", "wait 1", "screen"));

				Assert.StartsWith("main, time scale 1.5", screens[0]);
				// Escape pauses; fast forward is refused while paused.
				Assert.StartsWith("main, time scale 0", screens[1]);
				Assert.Contains("menus: Pause (active Pause)", screens[1]);
				Assert.DoesNotContain("StartWaveButton", screens[1]);
				// Resume brings back the fast forward scale and the HUD.
				Assert.StartsWith("main, time scale 1.5", screens[2]);
				Assert.Contains("StartWaveButton, PauseButton, FastForwardButton", Line(screens[2], "buttons:"));
				// Losing the focus pauses.
				Assert.StartsWith("main, time scale 0", screens[3]);
				Assert.Contains("(active Pause)", screens[3]);
				// Restart asks, then goes through the menu scene's loading screen to the level afresh.
				Assert.Contains("Message: Restart this level?", screens[4]);
				Assert.StartsWith("menu,", screens[5]);
				Assert.Contains("(active LoadingScreen)", screens[5]);
				Assert.StartsWith("main, time scale 1", screens[6]);
				Assert.Contains("level: The Hive (IntroLevel), running, play time 0:00", screens[6]);
				// Exit asks, then opens the level map.
				Assert.StartsWith("menu,", screens[7]);
				Assert.Contains("(active LevelSelection)", screens[7]);
			}
		}
	}
}
