using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DorneBex.BaF.Units;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The tower job J10 played through the example, and the rules it rests on: the price of a
	/// level-up and an upgrade, the refund of a sale, the watch tower's mark and range, the
	/// targeting order and the armour.
	/// </summary>
	public class TowerJobsTests
	{
		private static string[] Screens(string in_Output)
		{
			return LevelJobsTests.Screens(in_Output);
		}

		[Fact]
		public void J10_AnMGTowerIsBuiltMountedShootsAWaveDownAndIsSoldAndATileShortOfPollenIsRefused()
		{
			using (GameProcess game = new GameProcess())
			{
				// The intro level: 30 pollen; the path passes (2, 3) and (2, 2) next to tile (3, 3).
				string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 6", "tap 3,3", "screen", "click BuildMGTower",
					"tap 3,4", "click BuildMGTower", "screen", "drag WorkerBee 3,3 0.5", "click StartWaveButtonController.OnButtonClicked",
					"wait 12", "tap 3,3", "screen", "click Sell", "wait 1", "screen"));

				Assert.Contains("WorldUI/HexMenu/BuildMGTower/Label: MG Tower 20 Pollen", screens[0]);
				// Built for 20 pollen; the second tower, short of pollen, is refused and its menu stays.
				Assert.Contains("pollen 10,", screens[1]);
				Assert.Contains("r3  q-1   . . m . T n w", screens[1]);
				Assert.Contains("BuildMGTower", LevelJobsTests.Line(screens[1], "buttons:"));
				Assert.Contains("unit: MGTower at (3, 3), level 1, no bee, asleep", screens[1]);
				// Mounted, it shot the first wave down: the hive keeps its pots and nectar fed it.
				Assert.Contains("honey pots 10/10, wave 2/2 coming", screens[2]);
				Assert.DoesNotContain("Enemy_Flea", screens[2]);
				Assert.DoesNotContain("nectar 50,", screens[2]);
				Assert.Contains("unit: MGTower at (3, 3), level 1, bee mounted, awake, range 2.5", screens[2]);
				Assert.Contains("WorldUI/HexMenu/LevelUp/Label: Level 2 20 Pollen", screens[2]);
				// Sold: the price back, the tile free, the bee out.
				Assert.Contains("pollen 30,", screens[3]);
				Assert.Contains("r3  q-1   . . m . . n w", screens[3]);
				Assert.DoesNotContain("MGTower", screens[3]);
				Assert.Contains("unit: WorkerBee", screens[3]);
			}
		}

		[Fact]
		public void MountedTowersCostNectarWarnWhenItRunsLowSleepWhenItIsOutAndWakeWhenABeeBringsSome()
		{
			using (GameProcess game = new GameProcess())
			{
				File.WriteAllText(game.PrefsPath, "{\"ints\":{\"FirstTimePlayPressed\":1},\"floats\":{},\"strings\":{}}");
				// The desert's two mounted towers feed on its 50 nectar; two new bees take 40 of it. The
				// nectar tutorials that talk are skipped.
				string[] screens = Screens(game.Play("click MainMenu.UnlockLevelsButtonPressed", "click MainMenu.OnPlayPressed", "wait 2",
					"click Level5/LevelButton.OnClick", "click LevelPreviewMenu.OnPlayPressed", "wait 6", "tap hive", "click BuildBee", "wait 20",
					"tap hive", "click BuildBee", "wait 8", "screen", "click SkipDialogButton", "wait 8", "click SkipDialogButton", "wait 2", "screen",
					"drag WorkerBee#2 -1,5 0.5", "wait 8", "screen"));

				Assert.Contains("HUD/NectarFeedback/LowNectar: Nectar is running low", screens[0]);
				Assert.Contains("HUD/NectarFeedback/NoNectar", screens[1]);
				Assert.Contains("unit: MGTower at (2, 2), level 1, bee mounted, asleep (no nectar)", screens[1]);
				// A bee's load from the meadow wakes them.
				Assert.DoesNotContain("NoNectar", screens[2]);
				Assert.Contains("unit: MGTower at (2, 2), level 1, bee mounted, awake", screens[2]);
			}
		}

		[Fact]
		public void LevelUpAndUpgradeCostTheirPricesASaleRefundsTheTowersOwnPriceAndWatchTowersMarkAndWiden()
		{
			using (GameProcess game = new GameProcess())
			{
				File.WriteAllText(game.PrefsPath, "{\"ints\":{\"FirstTimePlayPressed\":1},\"floats\":{},\"strings\":{}}");
				// The levels done, the upgrades are offered from the next start. The desert: 60 pollen, a
				// mounted MG tower at (2, 2) and a marking watch tower at (3, 2).
				game.Play("click MainMenu.UnlockLevelsButtonPressed");
				string[] screens = Screens(game.Play("click MainMenu.OnPlayPressed", "wait 2",
					"click Level5/LevelButton.OnClick", "click LevelPreviewMenu.OnPlayPressed", "wait 6",
					"click StartWaveButtonController.OnButtonClicked", "wait 9", "tap 2,2", "click LevelUp", "screen",
					"tap 3,2", "click Sell", "wait 1", "tap 3,2", "click BuildWatchTower", "drag WorkerBee#2 3,2 0.5", "wait 3", "screen",
					"tap 3,2", "click UpgradeWatchTower_Upgrade2", "wait 1", "tap 2,2", "screen", "click Sell", "wait 1", "screen"));

				Assert.Matches("unit: Enemy_Flea at .*, marked \\(damage x1.5\\)", screens[0]);
				// The level-up cost the base price times the first factor and widened the range.
				Assert.Contains("pollen 40,", screens[0]);
				Assert.Contains("unit: MGTower at (2, 2), level 2, bee mounted, awake, range 2.92", screens[0]);
				// The watch tower sold for its own 25, a new one built for 25 and mounted.
				Assert.Contains("pollen 40,", screens[1]);
				Assert.Contains("unit: WatchTower at (3, 2), level 1, bee mounted, awake, range 2.5", screens[1]);
				// The upgrade (30) keeps the bee and widens the MG tower next to it by half.
				Assert.Contains("pollen 10,", screens[2]);
				Assert.Contains("unit: WatchTower_Upgrade2 at (3, 2), level 1, bee mounted, awake, range 3.1", screens[2]);
				Assert.Contains("unit: MGTower at (2, 2), level 2, bee mounted, awake, range 4.38", screens[2]);
				Assert.Contains("WorldUI/HexMenu/LevelUp/Label: Level 3 30 Pollen", screens[2]);
				// The MG tower sold: its own price back, not what its level cost.
				Assert.Contains("pollen 30,", screens[3]);
				Assert.Contains("r2  q-1  F n . . T ", screens[3]);
			}
		}
	}

	/// <summary>
	/// The targeting order and the armour, run in this process on enemies built for the test, and
	/// the towers' and items' rules, run in this process in a level the example's player plays.
	/// </summary>
	[Collection("GameLogic")]
	public class TowerRuleTests : IDisposable
	{
		private readonly string m_PrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bees-" + Guid.NewGuid().ToString("N") + ".prefs");

		public void Dispose()
		{
			File.Delete(m_PrefsPath);
		}

		// The example's player, started afresh in this process from a profile with these PlayerPrefs.
		internal static void Start(string in_PrefsPath, string in_Prefs)
		{
			File.WriteAllText(in_PrefsPath, in_Prefs);
			Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", in_PrefsPath);
			Host.Reset();
			Host.LogToConsole = false;
			Example.Scenes.Register();
			Host.LoadScene("menu");
			Host.Step();
		}

		// Runs the player's commands, one each; the scene stays for the test to look into.
		internal static string Play(params string[] in_Commands)
		{
			MethodInfo run = typeof(Example.Program).GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				foreach (string command in in_Commands)
				{
					run.Invoke(null, new object[] { command.Split(' ') });
				}
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		private static EnemyUnitData Enemy(float in_Health, float in_Armor)
		{
			GameObject go = new GameObject("Enemy");
			go.AddComponent<PooledObject>();
			EnemyUnitData data = go.AddComponent<EnemyUnitData>();
			EnemyMobileUnit unit = go.AddComponent<EnemyMobileUnit>();
			Host.SetField(unit, "m_UnitData", data);
			Host.SetField(data, "m_MaxHealthPoints", in_Health);
			Host.SetField(data, "m_CurrentHealthPoints", in_Health);
			Host.SetField(data, "m_Armor", in_Armor);
			return data;
		}

		[Fact]
		public void TowersTargetMarkedEnemiesFirstThenByTheirSettingAndKeepTheirTargetOnATie()
		{
			EnemyUnitData healthy = Enemy(20, 0), weak = Enemy(5, 0), marked = Enemy(15, 0), twin = Enemy(20, 0);
			PrioritySetting settings = new PrioritySetting();
			settings.m_Settings.AddRange(new[] { PrioritySetting.PriorityEnum.WatchTowerMarked, PrioritySetting.PriorityEnum.LowestHealth });
			PriorityHeap heap = new PriorityHeap(settings, Vector3.zero);
			List<Unit> inRange = new[] { healthy, weak, marked, twin }.Select(d => d.GetComponent<Unit>()).ToList();

			Assert.Same(weak.GetComponent<Unit>(), heap.GetHighestUnitInList(inRange));
			marked.damageFactor = 1.5f;
			Assert.Same(marked.GetComponent<Unit>(), heap.GetHighestUnitInList(inRange));

			// Highest health: the first of two equal enemies, and then that one stays chosen.
			PrioritySetting strongest = new PrioritySetting();
			strongest.m_Settings.Add(PrioritySetting.PriorityEnum.HighestHealth);
			heap = new PriorityHeap(strongest, Vector3.zero);
			Assert.Same(healthy.GetComponent<Unit>(), heap.GetHighestUnitInList(inRange));
			inRange.Reverse();
			Assert.Same(healthy.GetComponent<Unit>(), heap.GetHighestUnitInList(inRange));
		}

		[Fact]
		public void ArmourTakesTheDamageFirstAndAMarkMultipliesItBeforeTheArmour()
		{
			EnemyUnitData enemy = Enemy(20, 10);

			enemy.ChangeHealthPoints(-6);
			Assert.Equal(4f, enemy.armor);
			Assert.Equal(20f, enemy.healthPoints);
			enemy.ChangeHealthPoints(-6);
			Assert.Equal(0f, enemy.armor);
			Assert.Equal(18f, enemy.healthPoints);

			Host.SetField(enemy, "m_Armor", 3f);
			enemy.damageFactor = 1.5f;
			enemy.ChangeHealthPoints(-10);
			Assert.Equal(0f, enemy.armor);
			Assert.Equal(6f, enemy.healthPoints);
			enemy.ChangeHealthPoints(-10);
			Assert.Equal(0f, enemy.healthPoints);
		}

		[Fact]
		public void AMountedTowerIsActiveAndKeepsItsChosenTargetWhenAnotherEnemyInRangeDies()
		{
			// The intro: an MG tower at (3, 3) beside the path, the wave started once it is mounted.
			Start(m_PrefsPath, "{\"ints\":{},\"floats\":{},\"strings\":{}}");
			Play("click MainMenu.OnPlayPressed", "wait 6", "tap 3,3", "click BuildMGTower");
			Tower tower = UnityEngine.Object.FindObjectOfType<Tower>();
			Assert.False(tower.isActive);
			Play("drag WorkerBee 3,3 0.5", "wait 3", "click StartWaveButtonController.OnButtonClicked");
			Assert.True(tower.isActive);

			// The first flea in range, the second set down beside the tower: the player's choice is
			// the second; the first dies at the hive.
			for (int frame = 0; frame < 900 && (tower.GetUnitsInAttackRadius().Count < 1 || UnityEngine.Object.FindObjectsOfType<EnemyMobileUnit>().Length < 2); frame++)
			{
				Host.Step();
			}
			EnemyMobileUnit second = UnityEngine.Object.FindObjectsOfType<EnemyMobileUnit>().First(e => !tower.GetUnitsInAttackRadius().Contains(e));
			second.transform.position = tower.transform.position;
			Host.Step();
			List<Unit> inRange = tower.GetUnitsInAttackRadius().ToList();
			TowerBaseState state = tower.GetComponentInChildren<TowerBaseState>();
			state.manualTarget = inRange[1];
			inRange[0].Destroy();
			Assert.Same(inRange[1], state.manualTarget);
		}

		[Fact]
		public async Task TheNinjaWaspEndsItsAttackWhenTheOnlyEnemyNearItIsDisabled()
		{
			Host.Reset();
			EnemyUnitData dying = Enemy(20, 0);
			dying.gameObject.AddComponent<SphereCollider>();
			dying.GetComponent<EnemyMobileUnit>().enabled = false;
			BlackNinjaWasp wasp = new GameObject("Wasp").AddComponent<BlackNinjaWasp>();
			Host.SetField(wasp, "m_EnemyLayer", new LayerMask { value = ~0 });
			wasp.transform.position = dying.transform.position;
			IEnumerator attack = (IEnumerator)typeof(BlackNinjaWasp).GetMethod("AttackRangeRoutine", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wasp, null);

			// Past the first two seconds the search for enemies must come back, on a thread of its
			// own since a search that never yields would hang the test; then the attack ends.
			Assert.True(attack.MoveNext());
			Task<bool> search = Task.Run(() => attack.MoveNext());
			Assert.Same(search, await Task.WhenAny(search, Task.Delay(5000)));
			Assert.True(await search);
			Assert.False(attack.MoveNext());
		}

		[Fact]
		public void ARangeRingListensForBoostsWhileItLivesAndNoLongerOnceDestroyed()
		{
			GameObject root = new GameObject("RangeOfInfluence");
			root.SetActive(false);
			RangeOfInfluenceVisController ring = root.AddComponent<RangeOfInfluenceVisController>();
			Host.SetField(ring, "m_Renderer", new GameObject("Renderer").transform);
			root.SetActive(true);
			IEnumerable<object> Listeners() => new[] { "OnBoostStarted", "OnBoostEnded" }
				.SelectMany(e => ((Delegate)typeof(DorneBex.BaF.Game.Level).GetField(e, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.GetInvocationList() ?? new Delegate[0])
				.Select(d => d.Target);

			root.SetActive(false);
			Assert.Equal(2, Listeners().Count(t => t == (object)ring));
			UnityEngine.Object.DestroyImmediate(root);
			Assert.DoesNotContain(Listeners(), t => t == (object)ring);
		}

		[Fact]
		public void ATowerWithoutATurretNeedsNoTurnAndShootsTheWaveDown()
		{
			// The MG tower's prefab without its turret.
			Start(m_PrefsPath, "{\"ints\":{},\"floats\":{},\"strings\":{}}");
			Host.SetField(Assets.Load<Tower>("MGTower"), "m_Turret", null);
			string screen = Play("click MainMenu.OnPlayPressed", "wait 6", "tap 3,3", "click BuildMGTower", "drag WorkerBee 3,3 0.5",
				"click StartWaveButtonController.OnButtonClicked", "wait 12", "screen");

			Assert.Empty(Host.Exceptions);
			Assert.Contains("honey pots 10/10, wave 2/2 coming", screen);
		}
	}
}
