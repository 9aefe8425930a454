using System.IO;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs J12 (level end), J14 (progress across a restart) and J19 (story and tutorials), played
	/// through the example as a player does, from a profile that has played before.
	/// </summary>
	public class StoryJobsTests
	{
		private const string Evaluation = "LevelEvaluation(Clone)/";
		private const string Speech = "CharacterDialog/LeftCharacter/SpeechBox/Text: ";

		// A profile that has played before, with the intro done.
		private static void SaveProfile(GameProcess in_Game)
		{
			File.WriteAllText(in_Game.PrefsPath, "{\"ints\":{\"FirstTimePlayPressed\":1},\"floats\":{},\"strings\":{\"CompletedLevels\":\"IntroLevel\"}}");
		}

		// Plays a level from the map, all levels unlocked first (the debug button locks the completed
		// intro, then unlocks everything) if asked.
		private static string[] PlayLevel(string in_Button, bool in_UnlockAll, params string[] in_Then)
		{
			string unlock = in_UnlockAll ? "click MainMenu.UnlockLevelsButtonPressed" : "#";
			string[] start = { unlock, unlock, "click MainMenu.OnPlayPressed", "wait 2", "click " + in_Button + "/LevelButton.OnClick", "click LevelPreviewMenu.OnPlayPressed", "wait 6" };
			return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(start, in_Then));
		}

		[Fact]
		public void J12_AWonLevelShowsItsRatingAndContinuesAndALostOneOffersReplayAndTheMap()
		{
			using (GameProcess game = new GameProcess())
			{
				SaveProfile(game);
				string[] screens = LevelJobsTests.Screens(game.Play(PlayLevel("Level13", true, "click StartWaveButton", "wait 30", "screen",
					"click Continue", "wait 8", "screen",
					"click PauseButton", "click Exit", "click Yes", "wait 2", "click Level2/LevelButton.OnClick", "click LevelPreviewMenu.OnPlayPressed", "wait 6",
					"click SkipDialogButton", "wait 1", "click StartWaveButton", "wait 60", "screen",
					"click Replay", "wait 8", "screen")));

				Assert.Contains("menus: LevelEvaluation (active LevelEvaluation)", screens[0]);
				Assert.Contains(Evaluation + "Victory/Text: Victory!", screens[0]);
				Assert.Contains(Evaluation + "Victory/Stars/Star2/Label: *", screens[0]);
				Assert.Contains(Evaluation + "Victory/HoneyDew/HarvestedHoneyDew: +10", screens[0]);
				Assert.Contains("buttons: PauseButton, FastForwardButton, SkipDialogButton, Continue, Replay, LevelMap", screens[0]);
				Assert.Contains("level: The Queen's Castle (QueensCastle), running", screens[1]);
				Assert.Contains(Evaluation + "Defeat/Text: Defeat!", screens[2]);
				Assert.Contains("buttons: PauseButton, FastForwardButton, SkipDialogButton, Replay, LevelMap", screens[2]);
				Assert.Contains("level: First Defence (TutorialLevel 1), running", screens[3]);
				Assert.Contains("\"honeyDewAmount\": 10", game.Prefs());
			}
		}

		[Fact]
		public void J14_ProgressAndUnlocksSurviveARestart()
		{
			using (GameProcess game = new GameProcess())
			{
				SaveProfile(game);
				game.Play(PlayLevel("Level13", true, "click StartWaveButton", "wait 30"));
				string[] screens = LevelJobsTests.Screens(game.Play("screen", "click MainMenu.OnPlayPressed", "wait 2", "click Level13/LevelButton.OnClick", "screen"));

				// Shop and research follow from the completed levels; the unlocked levels' best
				// result (all 15 pots) stays over the worse replay, with the stars.
				Assert.Contains("buttons: Play, Tech, Shop, Settings", screens[0]);
				Assert.Contains("LevelSelection(Clone)/StarCount: 42", screens[1]);
				Assert.Contains("LevelPreview(Clone)/Unlocked/HoneyPots: 15/15", screens[1]);
				Assert.Contains("LevelPreview(Clone)/Unlocked/Stars/Star3/Label: *", screens[1]);
				Assert.Contains("\"honeyDewAmount\": 10", game.Prefs());
				Assert.Contains("\"LevelPackagePurchased\": 1", game.Prefs());
			}
		}

		[Fact]
		public void J19_ATutorialLevelTalksWaitsForItsStepAndTheLastLevelTellsTheStory()
		{
			using (GameProcess game = new GameProcess())
			{
				SaveProfile(game);
				string[] screens = LevelJobsTests.Screens(game.Play(PlayLevel("Level2", false, "wait 3", "screen",
					"click StartWaveButton", "tap 900 500", "wait 2", "tap 900 500", "wait 1", "click SkipDialogButton", "wait 1", "screen",
					"click StartWaveButton", "screen")));
				string[] story = LevelJobsTests.Screens(game.Play(PlayLevel("Level8", true, "key Escape", "click Restart", "click Yes", "wait 8",
					"click PauseButton", "click Exit", "click Yes", "wait 2", "click Level14/LevelButton.OnClick", "click LevelPreviewMenu.OnPlayPressed", "wait 6",
					"click StartWaveButton", "wait 24", "screen", "tap 900 500", "wait 3", "tap 900 500", "wait 4", "screen")));

				Assert.Contains(Speech + "Welcome, little bee! Hornets are coming for our honey.", screens[0]);
				Assert.Contains("wave 1/2 coming", screens[0]);
				// The wave waits for the talk; the skipped talk leaves the player's task.
				Assert.Contains("wave 1/2 coming", screens[1]);
				Assert.DoesNotContain(Speech, screens[1]);
				Assert.Contains("PlayerTaskEntry(Clone)/Label: Start the first wave.", screens[1]);
				Assert.Contains("wave 1/2 running", screens[2]);
				// The dung ball tutorial gives its ball once, not again on the replay.
				Assert.Contains("\"PremiumItemAmountDungBeetleBall\": 1,", game.Prefs());
				Assert.Contains("menus: BeeContinued (active BeeContinued)", story[0]);
				Assert.Contains(Speech + "The hornets are beaten. Our kingdom is safe again.", story[0]);
				Assert.Contains("RightCharacter/SpeechBox/Text: Long live the queen!", story[1]);
			}
		}
	}
}
