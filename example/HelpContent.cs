// The help prefabs as their prefab files would hold them: the help menu (an enemies tab with a
// button per enemy, locked until met, and a towers tab), the enemy page and the tower page, with the
// stats rows, specialty rows and unit buttons they fill in. Built once; the scene reuses them.
using System.Collections.Generic;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class HelpContent
	{
		// The enemies of the unit database; the help lists each.
		private static readonly UnitManager.UnitType[] Enemies =
		{
			UnitManager.UnitType.Enemy_Flea, UnitManager.UnitType.Enemy_HornetSoldier, UnitManager.UnitType.Enemy_HornetFighter,
			UnitManager.UnitType.Enemy_BeeWolf, UnitManager.UnitType.Enemy_Moth, UnitManager.UnitType.Enemy_HornetThief,
			UnitManager.UnitType.Enemy_InfestedBee, UnitManager.UnitType.Enemy_RhinoBeetle,
		};

		private static readonly UnitManager.UnitType[] Towers =
		{
			UnitManager.UnitType.MGTower, UnitManager.UnitType.HeavyTower, UnitManager.UnitType.BombardierBeetle,
			UnitManager.UnitType.MineThrower, UnitManager.UnitType.WatchTower, UnitManager.UnitType.SlowDownTower,
		};

		private static List<MenuData> g_Menus;

		public static void AddMenus(List<MenuData> in_Menus)
		{
			if (g_Menus == null)
			{
				EnemyHelpButton enemyButton = Build.Prefab("EnemyButton", () => UnitButton<EnemyHelpButton>("EnemyButton", UnitManager.UnitType.NONE, true));
				TowerHelpButton towerButton = Build.Prefab("TowerButton", () => UnitButton<TowerHelpButton>("TowerButton", UnitManager.UnitType.NONE, false));
				StatsEntryController stats = Build.Prefab("StatsEntry", StatsEntry);
				RectTransform specialty = Build.Prefab("SpecialtyEntry", () =>
				{
					RectTransform entry = Build.Object("SpecialtyEntry").AddComponent<RectTransform>();
					Build.Label(entry, "Text");
					return entry;
				});
				g_Menus = new List<MenuData>
				{
					Menus.Menu<HelpMenu>("HelpMenu", MenuID.Help, true, true, HelpMenu),
					Menus.Menu<EnemyHelpMenu>("EnemyHelpMenu", MenuID.EnemyHelp, true, false, (menu, root) =>
						Build.Set(menu, "m_PreviewImage", Build.Image(root, "Preview"), "m_TowerButtonPrefab", towerButton,
							"m_EnemyButtonContainer", Page(menu, root, "BestTowers", stats, specialty))),
					Menus.Menu<TowerHelpMenu>("TowerHelpMenu", MenuID.TowerHelp, true, false, (menu, root) =>
						Build.Set(menu, "m_EnemyButtonPrefab", enemyButton, "m_EnemyButtonContainer", Page(menu, root, "BestTargets", stats, specialty))),
				};
			}
			in_Menus.AddRange(g_Menus);
		}

		// The tabs: enemies (a button each) and towers (a button each), and Back.
		private static void HelpMenu(HelpMenu in_Menu, Transform in_Root)
		{
			Build.Label(in_Root, "Title", "Help");
			Transform[] tabs = ShopContent.Tabs(in_Menu, in_Root, new[] { "Enemies", "Towers" }, new[] { "Enemies", "Towers" }, null);
			EnemyHelpButton[] enemies = System.Array.ConvertAll(Enemies, e => UnitButton<EnemyHelpButton>(e.ToString(), e, true));
			foreach (EnemyHelpButton enemy in enemies)
			{
				enemy.transform.SetParent(tabs[0]);
			}
			Build.Add<EnemyHelpTabController>(tabs[0].gameObject, "m_EnemyHelpButtons", enemies);
			foreach (UnitManager.UnitType tower in Towers)
			{
				UnitButton<TowerHelpButton>(tower.ToString(), tower, false).transform.SetParent(tabs[1]);
			}
			Build.Button(in_Root, "Back", "Back", in_Menu, "OnCancelPressed");
		}

		// A unit's button: its icon in an outline (an enemy's with the image that marks it locked) and
		// its name.
		private static T UnitButton<T>(string in_Name, UnitManager.UnitType in_Type, bool in_Lockable) where T : UnitHelpButton
		{
			Button button = Build.Button(null, in_Name, in_Type == UnitManager.UnitType.NONE ? null : in_Type.ToString().Replace("Enemy_", ""));
			button.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
			button.gameObject.AddComponent<Animator>();
			GameObject outline = Build.Object("IconOutline", button.transform);
			Build.Image(outline.transform, "UnitIcon");
			if (in_Lockable)
			{
				Build.Label(Build.Object("LockedImage", outline.transform).transform, "Label", "locked");
			}
			return Build.Add<T>(button.gameObject, "m_UnitType", in_Type);
		}

		// The parts both unit pages have: name, description, icon, stats and specialties, Back, and the
		// container of the unit buttons, which the caller wires.
		private static RectTransform Page(MenuBaseComponent in_Menu, Transform in_Root, string in_Buttons, StatsEntryController in_Stats, RectTransform in_Specialty)
		{
			Build.Set(in_Menu, "m_NameLabel", Build.Label(in_Root, "Name"), "m_Description", Build.Label(in_Root, "Description"), "m_Icon", Build.Image(in_Root, "Icon"),
				"m_StatsContainer", Build.Object("Stats", in_Root).AddComponent<RectTransform>(),
				"m_SpecialtyContainer", Build.Object("Specialties", in_Root).AddComponent<RectTransform>(),
				"m_StatsEntryPrefab", in_Stats, "m_SpecialtyEntryPrefab", in_Specialty);
			Build.Button(in_Root, "Back", "Back", in_Menu, "OnBackPressed");
			return Build.Object(in_Buttons, in_Root).AddComponent<RectTransform>();
		}

		// A stats row: the name, and the value as text, as stars or as honey pots.
		private static StatsEntryController StatsEntry()
		{
			GameObject root = Build.Object("StatsEntry");
			Build.Label(root.transform, "NameLabel");
			Build.Label(root.transform, "ValueLabel");
			return Build.Add<StatsEntryController>(root, "m_Stars", Marks(root.transform, "Stars", "*"), "m_HoneyPots", Marks(root.transform, "HoneyPots", "o"));
		}

		private static GameObject[] Marks(Transform in_Parent, string in_Name, string in_Mark)
		{
			GameObject group = Build.Object(in_Name, in_Parent);
			GameObject[] marks = new GameObject[5];
			for (int i = 0; i < marks.Length; i++)
			{
				marks[i] = Build.Label(group.transform, in_Name + (i + 1), in_Mark).gameObject;
			}
			return marks;
		}
	}
}
