/*
 * End-to-end tests of the shop, research, items used in a level and the help screens, each run
 * through GameProcess as a separate example program fed with commands. SaveProfile writes a
 * starting PlayerPrefs file before the run; PlayFirstLevel is a shared command prefix that opens
 * the map, starts Level1 and waits for loading, onto which tests concatenate their own commands.
 * J16 edits the saved prefs between two runs to move a research countdown's start into the past,
 * so the second run sees time already spent. Screens and Line are shared with LevelJobsTests, so a
 * change to the output markers there reaches these tests too.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The premium jobs J15 to J18 (shop, research, items in a level, help), played through the
	/// example as a player does.
	/// </summary>
	public class PremiumJobsTests
	{
		/// <summary>
		/// Path prefix of the first permanent upgrade card in the research menu's dump, used where
		/// the card's text is checked.
		/// </summary>
		private const string Research = "ResearchMenu(Clone)/PermanentContent/ScrollView/Cards/PermanentUpgradeItem(Clone)/";

		private static string[] Screens(string in_Output)
		{
			// Shares the internal splitter of LevelJobsTests, so both files cut the output the
			// same way.
			return LevelJobsTests.Screens(in_Output);
		}

		private static void SaveProfile(GameProcess in_Game, string in_Ints, string in_CompletedLevels)
		{
			// in_Ints goes inside the ints object straight after FirstTimePlayPressed, so it must
			// be "" or begin with a comma. FirstTimePlayPressed set to 1 makes Play open the level
			// map rather than going straight into the intro.
			File.WriteAllText(in_Game.PrefsPath, "{\"ints\":{\"FirstTimePlayPressed\":1" + in_Ints + "},\"floats\":{},\"strings\":{\"CompletedLevels\":\"" + in_CompletedLevels + "\"}}");
		}

		/// <summary>
		/// The 5 s wait covers the loading screen, so commands that follow act on the running
		/// level.
		/// </summary>
		private static readonly string[] PlayFirstLevel = { "click MainMenu.OnPlayPressed", "wait 2", "click Level1/LevelButton.OnClick", "click LevelPreviewMenu.OnPlayPressed", "wait 5" };

		[Fact]
		public void J15_TheStoreDeclinesItemPacksArePaidInHoneydewOrLeadToTheHoneydewTab()
		{
			using (GameProcess game = new GameProcess())
			{
				// Trace: the large pack is tried with no honeydew, a key is bought and refused, Ok
				// leads to the honeydew tab, then 1000 honeydew is added and one dung beetle ball
				// pack is bought.
				string[] screens = Screens(game.Play("click MainMenu.UnlockShopButtonPressed", "click MainMenu.OnShopPressed", "wait 1",
					"click BuyHoneyDewPackageLarge", "screen", "click KeysTab", "click BuyKey", "click Yes", "screen", "click Ok", "screen",
					"click ShopMenu.OnBackPressed", "wait 1", "click MainMenu.AddHoneyDewButtonPressed", "click MainMenu.OnShopPressed", "wait 1",
					"click DungBeetleBallTab", "click BuyDungBeetleBall", "screen", "click Yes", "screen"));

				Assert.Contains("HoneyDewPackageLarge/Description: 2,500 Honeydew", screens[0]);
				// The wallet still reads 0 after the large pack click, so that purchase added
				// nothing.
				Assert.Contains("wallet: honeydew 0, keys 0,", screens[0]);
				Assert.Contains("GenericDialog(Clone)/Message: You do not have enough honeydew.", screens[1]);
				Assert.Contains("ShopMenu(Clone)/HoneyDewContent/Caption: Honeydew", screens[2]);
				Assert.Contains("ItemPurchaseConfirmation(Clone)/Price: 100", screens[3]);
				Assert.DoesNotContain("ItemPurchaseConfirmation(Clone)/Ok", screens[3]);
				// 1000 added minus the 100 price gives 900; the one purchase gave 3 balls.
				Assert.Contains("wallet: honeydew 900, keys 0, dung beetle balls 3,", screens[4]);
			}
		}

		[Fact]
		public void J16_AResearchIsPaidCountsDownAcrossRestartsIsSkippedAndRaisesItsUpgrade()
		{
			using (GameProcess game = new GameProcess())
			{
				SaveProfile(game, "", "IntroLevel|TutorialLevel 1|TutorialLevel 2|HoneyDewForest");
				string start = Screens(game.Play("click MainMenu.AddHoneyDewButtonPressed", "click MainMenu.OnTechPressed", "wait 1",
					"click NectarCapacity/PermanentUpgradeItemController.OnUnlockButtonClicked", "click Yes", "wait 1", "screen"))[0];
				// 1000 added minus 900 left shows the research started for 100.
				Assert.Contains("wallet: honeydew 900,", start);
				Assert.Contains(Research + "SkipResearch/RemainingTime: 00:10:00", start);

				// The countdown runs on the real clock: it started 100 seconds ago.
				long started = DateTime.UtcNow.Ticks - 100 * TimeSpan.TicksPerSecond;
				// The saved value is "ticks;seconds"; the regex swaps only the ticks before the
				// semicolon, keeping the 600 s duration, and matches the space the program writes
				// after the colon.
				File.WriteAllText(game.PrefsPath, Regex.Replace(game.Prefs(), "GlobalNectarCapacity\": \"\\d+;", "GlobalNectarCapacity\": \"" + started + ";"));
				// screens[3] comes from the "screen" appended after PlayFirstLevel, so it shows
				// the level's HUD with the upgrade in force.
				string[] screens = Screens(game.Play(new[] { "click MainMenu.OnTechPressed", "wait 1", "screen",
					"click NectarCapacity/PermanentUpgradeItemController.OnSkipResearchButtonClicked", "screen", "click Yes", "wait 3", "screen",
					"click Ok", "click ShopMenu.OnBackPressed", "wait 1" }.Concat(PlayFirstLevel).Append("screen").ToArray()));

				// 600 s minus the 100 s already past leaves 500 s, 8:20; the seconds the run takes
				// before this screen can bring it into 8:1x, so both tens digits are allowed.
				Assert.Matches("SkipResearch/RemainingTime: 00:08:[12]", screens[0]);
				// The two allowed prices cover the seconds the run takes; the trailing \n rules
				// out a third digit.
				Assert.Matches("SkipResearchConfirmation\\(Clone\\)/Price: 2[45]\n", screens[1]);
				Assert.Contains("ResearchCompletedDialog(Clone)/Name: Nectar Capacity", screens[2]);
				Assert.Contains(Research + "StartResearch/Price: 200", screens[2]);
				Assert.Contains("\"PermanentUpgradeLevelPermanentUpgrade_GlobalNectarCapacity\": 1", game.Prefs());
				Assert.Contains("HUD capacities: nectar 220,", screens[3]);
			}
		}

		[Fact]
		public void J17_ItemsFromTheHexMenuAreSpentAndDoTheirWork()
		{
			using (GameProcess game = new GameProcess())
			{
				// The levels that unlock the scorpion, the dung ball and the ninja wasp are done.
				SaveProfile(game, ",\"PremiumItemAmountDungBeetleBall\":3,\"PremiumItemAmountBlackNinjaWasp\":2",
					"IntroLevel|TutorialLevel 1|TutorialLevel 2|HoneyDewForest|Desert|BorderToKingdom|BeetleWoods|SunnyMeadows|RiverBank|HornetHills|RambeeRises");
				string[] screens = Screens(game.Play(PlayFirstLevel.Concat(new[] { "tap 3,1", "screen", "click DungBeetleBall",
					"click StartWaveButtonController.OnButtonClicked", "wait 3.5", "screen", "drag 3,1 1,1", "screen",
					"tap hive", "screen", "click BlackNinjaWasp", "wait 3", "screen", "tap 0,3", "click Scorpion", "screen" }).ToArray()));

				Assert.Contains("HexMenu/DungBeetleBall/Label: DungBeetleBall x3", screens[0]);
				Assert.Contains("HexMenu/Scorpion/Label: Scorpion 20 Nectar 20 Pollen", screens[0]);
				// Clicking DungBeetleBall spends one of the 3 owned before the wave starts.
				Assert.Contains("dung beetle balls 2,", screens[1]);
				Assert.Equal(2, Regex.Matches(screens[1], "unit: Enemy_Flea").Count);
				// The ball rolls over the flea on the path and crashes into the forest.
				Assert.Single(Regex.Matches(screens[2], "unit: Enemy_Flea"));
				Assert.Contains("HexMenu/BlackNinjaWasp/Label: BlackNinjaWasp x2", screens[3]);
				Assert.Contains("black ninja wasps 1", screens[4]);
				Assert.DoesNotContain("unit: Enemy_Flea", screens[4]);
				Assert.Contains("scorpion at (0, 3), healing", screens[5]);
				// The intro starts with nectar 50 and pollen 30; the scorpion's 20 and 20 leave 30
				// and 10.
				Assert.Contains("nectar 30, pollen 10,", screens[5]);
			}
		}

		[Fact]
		public void J17_AScorpionThatLeavesEndsTheHealOfABeeThatCameTooLate()
		{
			using (GameProcess game = new GameProcess())
			{
				// Honeydew Forest: the infested bees infect the hive, and a new bee starts infected there
				// (the start bee is sent aside first). The scorpion lives 10 s and heals in 3; the new
				// bee sent to it 4 s after it came is too late.
				SaveProfile(game, "", "IntroLevel|TutorialLevel 1|TutorialLevel 2|HoneyDewForest|Desert|BorderToKingdom");
				// The new bee is dragged to the scorpion 4 s after it was placed and the screen
				// comes 8 s later, 12 s in, past its 10 s life, so the scorpion is leaving and the
				// bee still infected.
				string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 2", "click Level4/LevelButton.OnClick",
					"click LevelPreviewMenu.OnPlayPressed", "wait 6", "drag WorkerBee -1,6 0.5", "click StartWaveButtonController.OnButtonClicked", "wait 26", "tap hive",
					"click BuildBee", "wait 2", "tap 2,5", "click Scorpion", "wait 4", "drag WorkerBee#2 2,5 0.5", "wait 8", "screen"));

				Assert.Contains("scorpion at (2, 5), leaving", screens[0]);
				Assert.Contains("unit: WorkerBee at (2, 5), infected", screens[0]);
			}
		}

		[Fact]
		public void J18_HelpFromThePauseMenuShowsEnemiesMetAndTheTowerHelp()
		{
			using (GameProcess game = new GameProcess())
			{
				// Only the intro is done, so the help can list just the enemies met there.
				SaveProfile(game, "", "IntroLevel");
				string[] screens = Screens(game.Play(PlayFirstLevel.Concat(new[] { "click PauseButtonController.OnPauseButtonClicked", "wait 1",
					"click Help", "wait 1", "screen", "click Enemy_Flea", "wait 1", "screen", "click EnemyHelpMenu.OnBackPressed", "wait 1",
					"click TowersTab", "click MGTower", "wait 1", "screen", "click TowerHelpMenu.OnBackPressed", "wait 1",
					"click HelpMenu.OnCancelPressed", "wait 1", "key Escape", "wait 2", "screen" }).ToArray()));

				Assert.Contains("menus: Help (active Help)", screens[0]);
				// The flea appears in the intro, so only it shows without the locked image; the
				// hornet thief stays locked.
				Assert.Contains("Enemy_HornetThief/IconOutline/LockedImage/Label: locked", screens[0]);
				Assert.DoesNotContain("Enemy_Flea/IconOutline/LockedImage", screens[0]);
				Assert.Contains("EnemyHelpMenu(Clone)/Name: Flea", screens[1]);
				Assert.Contains("StatsEntry(Clone)/NameLabel: Speed:", screens[1]);
				Assert.Contains("StatsEntry(Clone)/HoneyPots/HoneyPots1: o", screens[1]);
				Assert.Contains("SpecialtyEntry(Clone)/Text: Comes in large numbers", screens[1]);
				Assert.Contains("menus: TowerHelp (active TowerHelp)", screens[2]);
				Assert.Contains("TowerHelpMenu(Clone)/Name: MG Tower", screens[2]);
				Assert.Contains("TowerHelpMenu(Clone)/Stats/StatsEntry(Clone)/NameLabel: Fire rate:", screens[2]);
				// Back through the help to the pause menu, whose Escape resumes the level.
				Assert.StartsWith("main, time scale 1", screens[3]);
				// Two spaces stand for the empty menu list, with no menu active once the pause
				// menu has resumed the level.
				Assert.Contains("menus:  (active NONE)", screens[3]);
			}
		}
	}
}
