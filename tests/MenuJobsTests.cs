/*
 * Each test starts the example program through GameProcess with a fresh PlayerPrefs file, feeds it
 * a list of commands and then checks the printed screens and the saved prefs. Screens cuts the
 * output into the dumps the "screen" commands produced, so screens[i] is the i-th dump in command
 * order, and Line picks one line out of a dump, such as the buttons line. Prefs are read after
 * Play returns, when the process has exited and its file is written. J3 and J4 call Play twice on
 * one GameProcess, so the second run starts from the file the first one left.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The menu jobs J1 to J5, played through the example as a player does.
	/// </summary>
	public class MenuJobsTests
	{
		// The screens the commands asked for, in order.
		private static string[] Screens(string in_Output)
		{
			// The split drops the marker itself, so each screen begins with the scene name, e.g.
			// "menu,". With output "boot\n== scene menu,..." the split gives ["boot\n",
			// "menu,..."] and Skip(1) drops the text printed before the first dump; when the
			// output starts with the marker, RemoveEmptyEntries has already dropped the empty
			// first entry, so nothing is skipped.
			return in_Output.Split("== scene ", StringSplitOptions.RemoveEmptyEntries).Skip(in_Output.StartsWith("== scene ") ? 0 : 1).ToArray();
		}

		private static string Line(string in_Screen, string in_Start)
		{
			// Leading spaces are ignored when matching; a missing line gives "", so DoesNotContain
			// on it passes. The line keeps any trailing '\r', which J4 trims itself.
			return in_Screen.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(in_Start)) ?? "";
		}

		[Fact]
		public void J1_StartOpensTheMainMenuWithTheVersionAndWritesTheDefaults()
		{
			using (GameProcess game = new GameProcess())
			{
				// With "screen" the only command, this is the state right after start-up.
				string screen = Screens(game.Play("screen"))[0];

				Assert.StartsWith("menu,", screen);
				Assert.Contains("menus: MainMenu (active MainMenu)", screen);
				Assert.Contains("MainMenu(Clone)/Version: 1.0.0", screen);
				Assert.Contains("sound: MenuTheme", screen);
				// The program writes its prefs with a space after each colon, so the expected text
				// carries one too.
				Assert.Contains("\"SettingsInitialised\": 1", game.Prefs());
				Assert.Contains("\"MusicEnabled\": 1", game.Prefs());
			}
		}

		[Fact]
		public void J2_MenusReplaceOrStackGoBackAndDialogsAnswerTheCaller()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] screens = Screens(game.Play(
					"click MainMenu.OnShopPressed", "screen",
					"click ShopMenu.OnBackPressed", "wait 1", "screen",
					"click MainMenu.OnSettingsPressed", "screen",
					"key Escape", "screen",
					"click MainMenu.AddHoneyDewButtonPressed",
					"click MainMenu.ResetProfileButtonPressed", "screen",
					"click No", "screen"));

				// An exclusive menu replaces the main menu; its Close animation goes back.
				Assert.Contains("menus: Shop (active Shop)", screens[0]);
				Assert.Contains("menus: MainMenu (active MainMenu)", screens[1]);
				// Settings lies over the main menu; Escape closes it.
				Assert.Contains("menus: MainMenu, Settings (active Settings)", screens[2]);
				Assert.Contains("menus: MainMenu (active MainMenu)", screens[3]);
				// The dialog shows its text and buttons; No reaches the callback, which keeps the profile.
				Assert.Contains("dialog: GenericDialog(Clone)", screens[4]);
				Assert.Contains("Message: Reset all profile data?", screens[4]);
				// Checking the buttons line alone proves both buttons and their order, not just
				// the words somewhere on the screen.
				Assert.Contains("Yes, No", Line(screens[4], "buttons:"));
				Assert.DoesNotContain("dialog:", screens[5]);
				// The 1000 comes from AddHoneyDewButtonPressed, clicked before the reset was asked
				// for.
				Assert.Contains("\"honeyDewAmount\": 1000", game.Prefs());
			}
		}

		[Fact]
		public void J3_MainMenuPlaysTestButtonsChangeTheProfileAndQuitAsks()
		{
			using (GameProcess game = new GameProcess())
			{
				// The whole output is kept because the last assertion needs text printed after the
				// final screen.
				string output = game.Play(
					"click MainMenu.UnlockShopButtonPressed",
					"click MainMenu.UnlockResearchButtonPressed",
					"click MainMenu.AddHoneyDewButtonPressed", "screen",
					"click MainMenu.OnTechPressed", "screen",
					"key Escape", "wait 1",
					"click MainMenu.ResetProfileButtonPressed", "click Yes", "screen",
					"key Escape", "screen",
					"click Yes", "screen");
				string[] screens = Screens(output);

				Assert.Contains("UnlockShop/Label: Lock Shop", screens[0]);
				Assert.Contains("UnlockResearch/Label: Lock Research", screens[0]);
				// Both feature buttons show on the buttons line only once both unlock clicks have
				// run.
				Assert.Contains("Tech, Shop", Line(screens[0], "buttons:"));
				Assert.Contains("(active Research)", screens[1]);
				// Yes resets the profile: locked again, honeydew gone.
				Assert.Contains("UnlockShop/Label: Unlock Shop", screens[2]);
				Assert.DoesNotContain("Tech, Shop", Line(screens[2], "buttons:"));
				Assert.Contains("\"FeatureUnlockedShop\": 0", game.Prefs());
				Assert.Contains("\"honeyDewAmount\": 0", game.Prefs());
				// Escape asks, and Yes quits the program.
				Assert.Contains("Message: Do you really want to quit the game?", screens[3]);
				// Five "screen" commands but four dumps: the program has quit before the last one
				// is read.
				Assert.Equal(4, screens.Length);
				// TrimEnd drops the final newline so EndsWith can match the last line.
				Assert.EndsWith("The game quit.", output.TrimEnd());

				// The first Play fades out and loads the start level; later ones open the level map.
				Assert.StartsWith("main,", Screens(game.Play("click MainMenu.OnPlayPressed", "wait 6", "screen"))[0]);
				// Each call is a new process on the prefs file the previous one left, which is
				// what makes the second Play a later one.
				Assert.Contains("(active LevelSelection)", Screens(game.Play("click MainMenu.OnPlayPressed", "wait 1", "screen"))[0]);
			}
		}

		[Fact]
		public void J4_SettingsTogglesAreSavedAndStopAndStartTheMusic()
		{
			using (GameProcess game = new GameProcess())
			{
				// Both toggles are clicked in one run, so this screen shows their joint effect.
				string[] screens = Screens(game.Play("click MainMenu.OnSettingsPressed", "click MusicToggle", "click SoundToggle", "screen"));
				Assert.Contains("MusicToggle/Off: Music: off", screens[0]);
				Assert.Contains("SoundToggle/Off: Sound: off", screens[0]);
				// A bare "sound: " means nothing is playing; the '\r' is trimmed because Line
				// keeps it.
				Assert.Equal("sound: ", Line(screens[0], "sound:").TrimEnd('\r'));
				Assert.Contains("\"MusicEnabled\": 0", game.Prefs());
				Assert.Contains("\"SoundEnabled\": 0", game.Prefs());

				// A second start keeps the settings: no music, and the menu shows them.
				screens = Screens(game.Play("click MainMenu.OnSettingsPressed", "screen", "click MusicToggle", "screen"));
				Assert.Contains("MusicToggle/Off: Music: off", screens[0]);
				Assert.Contains("SoundToggle/Off: Sound: off", screens[0]);
				Assert.Equal("sound: ", Line(screens[0], "sound:").TrimEnd('\r'));
				Assert.Contains("MusicToggle/On: Music: on", screens[1]);
				Assert.Contains("sound: MenuTheme", screens[1]);
			}
		}

		[Fact]
		public void J5_CreditsScrollPrivacyOpensFromThemAndCloseGoesBack()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] screens = Screens(game.Play(
					"click MainMenu.OnSettingsPressed",
					"click SettingsMenu.OnCreditsPressed", "screen", "wait 1", "screen",
					"click CreditsMenu.OnPrivacyButtonPressed", "screen",
					"click PrivacyPolicyMenu.OnCloseButtonPressed", "wait 1", "screen",
					"click CreditsMenu.OnCloseButtonPressed", "wait 1", "screen"));

				Assert.Contains("(active Credits)", screens[0]);
				Assert.Contains("Line1: A tower defence game about bees", screens[0]);
				// The invariant culture keeps the decimal point parsing on any machine. A missing
				// scroll line gives "", whose split has one part, so indexing [1] throws.
				float Scroll(string in_Screen) => float.Parse(Line(in_Screen, "scroll:").Split(" at y ")[1], System.Globalization.CultureInfo.InvariantCulture);
				// One second on, the credits sit higher, so they scroll on their own.
				Assert.True(Scroll(screens[1]) > Scroll(screens[0]));
				Assert.Contains("(active PrivacyPolicy)", screens[2]);
				Assert.Contains("Privacy Policy", screens[2]);
				Assert.Contains("(active Credits)", screens[3]);
				// Closing the credits goes back to Settings, which still lies over the main menu.
				Assert.Contains("menus: MainMenu, Settings (active Settings)", screens[4]);
			}
		}
	}
}
