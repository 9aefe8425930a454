using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The enemy specials (J21) and the rules their branches rest on, played through the example in
	/// the later levels that hold them.
	/// </summary>
	public class SpecialsJobsTests
	{
		// Opens the level of that map number from a profile with every level unlocked, plays the
		// commands and returns each screen's level lines (the map rows left out).
		private static string[] PlayLevel(GameProcess in_Game, int in_Level, params string[] in_Commands)
		{
			File.WriteAllText(in_Game.PrefsPath, "{\"ints\":{\"FirstTimePlayPressed\":1},\"floats\":{},\"strings\":{}}");
			string output = in_Game.Play(new[] { "click MainMenu.UnlockLevelsButtonPressed", "click MainMenu.OnPlayPressed", "wait 2",
				"click Level" + in_Level + "/LevelButton.OnClick", "click LevelPreviewMenu.OnPlayPressed", "wait 6" }.Concat(in_Commands).ToArray());
			return output.Split("== scene ").Skip(1).Select(s => s.Substring(Math.Max(0, s.IndexOf("level: ")))).ToArray();
		}

		[Fact]
		public void J21_ZombeesCloakFactoriesPolluteThePlaneSpraysEnemiesCageAndInfectBeesAndSplitWhenKilled()
		{
			using (GameProcess game = new GameProcess())
			{
				// The Desert: the factory grows from 5 s on, a stage each 5 s, then pollutes its ring;
				// the plane comes after 60 s and its cloud empties the meadow at (0, 2).
				string[] screens = PlayLevel(game, 5, "screen", "wait 14", "screen", "wait 55", "screen");
				Assert.Contains("factory at (5, 3), stage 1/3", screens[0]);
				Assert.Contains("r2  q-1  F n . T T . n F", screens[0]);
				Assert.Contains("factory at (5, 3), stage 3/3", screens[1]);
				Assert.Contains("r2  q-1  F n . T T . x x", screens[1]);
				Assert.Contains("pesticide cloud on (0, 2), nectar 0/20", screens[2]);

				// Beetle Woods: the zombee comes out of its hood cloaked.
				Assert.Contains("unit: FighterBee at (3, 4), health 80/80, cloaked", PlayLevel(game, 7, "screen")[0]);

				// Honeydew Forest: the infested bees reach the hive and infect it; a new bee starts infected.
				screens = PlayLevel(game, 4, "click StartWaveButtonController.OnButtonClicked", "wait 14", "screen", "wait 12", "screen", "tap hive", "click BuildBee", "wait 2", "screen");
				Assert.Contains("unit: Enemy_InfestedBee", screens[0]);
				Assert.DoesNotContain("infected", screens[0]);
				Assert.Contains(", hive infected", screens[1]);
				Assert.Contains("unit: WorkerBee at (-1, 7), infected", screens[2]);

				// The Worker Bees level (its talk and the caged-bee tutorial skipped): a flea cages the bee
				// on its path; once the fleas are gone a second bee dropped on the cage frees it.
				screens = PlayLevel(game, 3, "click SkipDialogButton", "wait 1", "drag WorkerBee 1,4 0.5", "tap hive", "click BuildBee", "wait 3", "click StartWaveButtonController.OnButtonClicked",
					"wait 22", "screen", "click SkipDialogButton", "wait 8", "drag WorkerBee#2 WorkerBee 0.5", "wait 4", "screen");
				Assert.Contains("unit: WorkerBee at (1, 4), caged", screens[0]);
				Assert.Equal(2, screens[1].Split("unit: WorkerBee at (1, 4)\n").Length - 1);

				// Sunny Meadows (the heavy tower's tutorial skipped): a heavy tower kills the rhino beetle,
				// which leaves its flea on the path.
				screens = PlayLevel(game, 8, "tap 3,2", "click BuildHeavyTower", "drag WorkerBee 3,2 0.5", "wait 4", "click SkipDialogButton", "wait 2",
					"click StartWaveButtonController.OnButtonClicked", "wait 14", "screen", "wait 3", "screen");
				Assert.Contains("unit: Enemy_RhinoBeetle", screens[0]);
				Assert.DoesNotContain("Enemy_RhinoBeetle", screens[1]);
				Assert.Contains("unit: Enemy_Flea at (2, 3)", screens[1]);
			}
		}

		[Fact]
		public void EnemiesCageBeesOnlyPastTheFirstLevel()
		{
			using (GameProcess game = new GameProcess())
			{
				// The intro: the fleas walk through the bee parked on their path.
				string[] screens = PlayLevel(game, 1, "drag WorkerBee 2,3 0.5", "wait 3", "click StartWaveButtonController.OnButtonClicked", "wait 14", "screen");
				Assert.Contains("honey pots 8/10", screens[0]);
				Assert.Contains("unit: WorkerBee at (2, 3)\n", screens[0]);
			}
		}

		[Fact]
		public void ASplittingEnemyLeavesItsOffspringOnlyWhenKilled()
		{
			using (GameProcess game = new GameProcess())
			{
				// No tower: the rhino beetle reaches the hive, steals its two pots and leaves nothing.
				string[] screens = PlayLevel(game, 8, "click StartWaveButtonController.OnButtonClicked", "wait 14", "screen", "wait 16", "screen");
				Assert.Contains("unit: Enemy_RhinoBeetle", screens[0]);
				Assert.Contains("honey pots 3/10, wave 2/3 coming", screens[1]);
				Assert.DoesNotContain("unit: Enemy_", screens[1]);
			}
		}
	}
}
