using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The worker bee and camera jobs J11 and J20, played through the example as a player does, in
	/// the intro level a first Play loads.
	/// </summary>
	public class BeeJobsTests
	{
		private static string[] PlayIntroLevel(params string[] in_Commands)
		{
			using (GameProcess game = new GameProcess())
			{
				return LevelJobsTests.Screens(game.Play(new[] { "click MainMenu.OnPlayPressed", "wait 6" }.Concat(in_Commands).ToArray()));
			}
		}

		private static float Number(string in_Screen, string in_Pattern)
		{
			return float.Parse(Regex.Match(in_Screen, in_Pattern).Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
		}

		[Fact]
		public void J11_BeesAreBuiltAndHarvestFieldsThatRefillAndPollinateAndWaterBoosts()
		{
			// A touch resting 0.2 s, under the 0.25 s of a long touch, gives the bee no order.
			string[] all = PlayIntroLevel("drag WorkerBee -1,5 0.2", "wait 2", "screen",
				"drag WorkerBee -1,5 0.5", "tap hive", "click BuildBee", "wait 1", "tap hive", "screen",
				"wait 6", "screen", "drag WorkerBee#2 4,4 0.5", "wait 25", "screen", "click WaterBoostButton", "wait 1", "screen");
			Assert.DoesNotContain("carries", all[0]);
			string[] screens = all.Skip(1).ToArray();

			// The bee costs 20 nectar, and its button is out of reach for the cooldown.
			Assert.Contains("nectar 30,", screens[0]);
			Assert.Contains("HexMenu/BuildBee/Label: Worker Bee 20 Nectar", screens[0]);
			Assert.DoesNotContain("BuildBee", Regex.Match(screens[0], "buttons:.*").Value);
			Assert.Equal(2, Regex.Matches(screens[0], "unit: WorkerBee").Count);
			// The first load of the field (20 pollen, 10 a load) is home; the start bee's random place
			// may let a second follow.
			Assert.True(Number(screens[1], "pollen (\\d+)") >= 40);
			// Four loads from it: it was emptied and refilled, and pollinated a desert neighbour.
			Assert.True(Number(screens[2], "HUD:.*pollen (\\d+)") >= 70);
			Assert.True(Regex.Matches(Regex.Match(screens[2], "fields:.*").Value, "pollen").Count > 3);
			// Two loads of water reach the boost threshold; the boost spends water.
			Assert.Contains("HUD/WaterBoost/WaterBoostButton/Label: Boost", screens[2]);
			Assert.True(Number(screens[2], "water (\\d+)") >= 50);
			Assert.True(Number(screens[3], "water (\\d+)") < Number(screens[2], "water (\\d+)") - 5);
			Assert.DoesNotContain("WaterBoostButton", screens[3]);
		}

		[Fact]
		public void J20_TheCameraFliesToTheHiveAndPansAndZoomsWithinTheMap()
		{
			string[] screens = PlayIntroLevel("screen", "drag 1000 500 800 500", "wait 2", "screen", "drag 1200 500 200 500", "wait 2", "screen",
				"drag 1200 500 200 500", "wait 2", "screen", "scroll -30", "screen", "pinch 960 540 200 900", "screen");

			Assert.Contains("camera: pivot x 6.0 z 7.4, height 10.0, distance 11.7", screens[0]);
			float x = Number(screens[1], "pivot x ([\\d.-]+)");
			Assert.True(x > 6.5);
			// Further drags stop at the map's edge.
			Assert.True(Number(screens[2], "pivot x ([\\d.-]+)") > x);
			Assert.Equal(Regex.Match(screens[2], "camera:.*").Value, Regex.Match(screens[3], "camera:.*").Value);
			// The wheel and the pinch zoom out and in as far as the range lets them.
			Assert.Contains("distance 16.0", screens[4]);
			Assert.Contains("distance 7.5", screens[5]);
		}
	}
}
