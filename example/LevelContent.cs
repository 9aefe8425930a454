// The level part of the "menu" scene's GameEngine, as its scene and prefab files would hold it: the
// LevelManager with the start level and every level file, and the prefabs of the menus around a
// level: the level map with a button per level, the level preview, the loading screen, the pause
// menu, the level evaluation and the level-pack prompt. Built once; the scene reuses them.
using System;
using System.Collections.Generic;
using DorneBex.BaF.Game;
using DorneBex.BaF.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class LevelContent
	{
		// The level files in map order, from the start level along its successors.
		private static readonly string[] LevelIds =
		{
			"IntroLevel", "TutorialLevel 1", "TutorialLevel 2", "HoneyDewForest", "Desert", "BorderToKingdom",
			"BeetleWoods", "SunnyMeadows", "RiverBank", "HornetHills", "RambeeRises", "KingdomGate", "RoyalMeadow", "QueensCastle",
		};

		private static LevelFile[] g_Levels;
		private static List<MenuData> g_Menus;

		public static void AddLevelManager(GameObject in_Engine)
		{
			if (g_Levels == null)
			{
				g_Levels = Array.ConvertAll(LevelIds, id => Assets.Load<LevelFile>(id));
			}
			Build.Add<LevelManager>(in_Engine, "m_StartLevel", g_Levels[0], "m_Levels", g_Levels, "m_MinLoadingTime", 3f);
		}

		public static void AddMenus(List<MenuData> in_Menus)
		{
			if (g_Menus == null)
			{
				Transform mapBee = Build.Prefab("MapWorkerBee", () =>
				{
					GameObject bee = Build.Object("MapWorkerBee");
					Build.Object("Model", bee.transform).AddComponent<Animator>();
					return bee.transform;
				});
				LevelButton levelButton = Build.Prefab("LevelButton", () => LevelButtonPrefab(mapBee));
				g_Menus = new List<MenuData>
				{
					Menus.Menu<LevelSelectionMenu>("LevelSelection", MenuID.LevelSelection, true, true, (menu, root) => LevelSelectionContent(menu, root, levelButton)),
					Menus.Menu<LevelPreviewMenu>("LevelPreview", MenuID.LevelPreview, false, false, LevelPreviewContent),
					Menus.Menu<LoadingScreen>("LoadingScreen", MenuID.LoadingScreen, true, false, (menu, root) =>
						Build.Set(menu, "m_NumberOfTips", 8, "m_TipLabel", Build.Label(root, "Tip"), "m_LoadingLabel", Build.Label(root, "Loading"),
							"m_WorkerBeePrefab", mapBee, "m_WorkerBeeAnchor", Build.Object("WorkerBeeAnchor", root).transform)),
					Menus.Menu<PauseMenu>("Pause", MenuID.Pause, true, true, PauseContent),
					Menus.Menu<LevelEvaluationMenu>("LevelEvaluation", MenuID.LevelEvaluation, true, false, LevelEvaluationContent),
					Menus.Menu<PurchaseLevelPackMenu>("PurchaseLevelPack", MenuID.PurchaseLevelPack, false, false, (menu, root) =>
					{
						Build.Label(root, "Title", "Level Pack");
						Build.Label(root, "Text", "Unlock the level pack in the shop to play on.");
						Build.Button(root, "Shop", "Shop", menu, "OnShopButtonPressed");
						Build.Button(root, "Back", "Back", menu, "OnBackPressed");
					}),
				};
			}
			in_Menus.AddRange(g_Menus);
		}

		// The map: an anchor per level (its path image and the place of its button), the star total
		// and Back.
		private static void LevelSelectionContent(LevelSelectionMenu in_Menu, Transform in_Root, LevelButton in_LevelButton)
		{
			Build.Label(in_Root, "Title", "Level Map");
			Build.Label(in_Root, "StarsCaption", "Stars");
			Build.Set(in_Menu, "m_LevelButtonPrefab", in_LevelButton, "m_StarCountLabel", Build.Label(in_Root, "StarCount"));
			GameObject map = Build.Object("Map", in_Root);
			for (int i = 0; i < LevelIds.Length; i++)
			{
				GameObject anchor = Build.Object("Level" + (i + 1), map.transform);
				Build.Image(anchor.transform, "Path");
				Build.Object("ButtonAnchor", anchor.transform);
				Build.Add<LevelAnchorData>(anchor, "m_LevelFile", g_Levels[i]);
			}
			Build.Button(in_Root, "Back", "Back", in_Menu, "OnBackPressed");
		}

		// A level's button on the map: its number, its stars, the honeydew refill and the place of the
		// worker bee that marks the newest level.
		private static LevelButton LevelButtonPrefab(Transform in_MapBee)
		{
			GameObject root = Build.Object("LevelButton");
			Button button = root.AddComponent<Button>();
			root.AddComponent<Animator>();
			Image icon = Build.Image(root.transform, "Icon");
			Text label = Build.Label(root.transform, "Label");
			Image fillBackground = Build.Image(root.transform, "HoneyDewFillBackground");
			Image fill = Build.Image(root.transform, "HoneyDewFill");
			GameObject stars = Build.Object("Stars", root.transform);
			Sprite unlocked = new Sprite();
			unlocked.name = "LevelUnlocked";
			Sprite locked = new Sprite();
			locked.name = "LevelLocked";
			LevelButton levelButton = Build.Add<LevelButton>(root, "m_Label", label, "m_Image", icon, "m_HoneyDewFill", fill, "m_HoneyDewFillBackground", fillBackground,
				"m_UnlockedSprite", unlocked, "m_LockedSprite", locked,
				"m_PathUnlockedColor", new Color(1f, 0.8f, 0.2f, 1f), "m_PathLockedColor", new Color(0.5f, 0.5f, 0.5f, 1f), "m_PathNoLevelYetColor", Color.white,
				"m_WorkerBeePrefab", in_MapBee, "m_WorkerBeeAnchor", Build.Object("WorkerBeeAnchor", root.transform).transform,
				"m_Stars", Stars(stars.transform), "m_StarsRoot", stars);
			button.onClick.AddPersistentListener(levelButton, "OnClick");
			return levelButton;
		}

		// Three star images, hidden until earned; each shows as a "*".
		public static Image[] Stars(Transform in_Parent)
		{
			Image[] stars = new Image[3];
			for (int i = 0; i < stars.Length; i++)
			{
				stars[i] = Build.Image(in_Parent, "Star" + (i + 1));
				Build.Label(stars[i].transform, "Label", "*");
				stars[i].gameObject.SetActive(false);
			}
			return stars;
		}

		// The preview: the title; for an unlocked level the best result, the stars and the honeydew
		// refill, with Play; for a level locked by stars the stars it needs.
		private static void LevelPreviewContent(LevelPreviewMenu in_Menu, Transform in_Root)
		{
			Text title = Build.Label(in_Root, "Title");
			Transform unlocked = Content(in_Root, "Unlocked");
			Build.Label(unlocked, "BestResult", "Best result");
			Text honeyPots = Build.Label(unlocked, "HoneyPots");
			Text playTime = Build.Label(unlocked, "PlayTime");
			Image[] stars = Stars(Build.Object("Stars", unlocked).transform);
			Transform honeyDewFull = Content(unlocked, "HoneyDewFull");
			Build.Label(honeyDewFull, "Text", "Honeydew: full");
			Transform honeyDewRegenerating = Content(unlocked, "HoneyDewRegenerating");
			Build.Label(honeyDewRegenerating, "Text", "Honeydew refills in");
			Text countdown = Build.Label(honeyDewRegenerating, "Countdown");
			Build.Button(unlocked, "Play", "Play", in_Menu, "OnPlayPressed");
			Transform locked = Content(in_Root, "Locked");
			Build.Label(locked, "Text", "Stars needed");
			Text requiredStars = Build.Label(locked, "RequiredStars");
			Build.Button(in_Root, "Back", "Back", in_Menu, "OnBackPressed");
			Build.Set(in_Menu, "m_UnlockedContent", unlocked, "m_LockedContent", locked,
				"m_HoneyDewRegeneratingContent", honeyDewRegenerating, "m_HoneyDewFullContent", honeyDewFull,
				"m_LevelTitleLabels", new[] { title }, "m_HoneyDewCountdownLabel", countdown, "m_HoneyPotsLabel", honeyPots,
				"m_PlayTimeLabel", playTime, "m_RequiredStarsLabel", requiredStars, "m_Stars", stars);
		}

		private static void PauseContent(PauseMenu in_Menu, Transform in_Root)
		{
			Build.Label(in_Root, "Title", "Paused");
			Build.Button(in_Root, "Resume", "Resume", in_Menu, "OnResumeButtonClicked");
			Build.Button(in_Root, "Restart", "Restart", in_Menu, "OnRestartButtonClicked");
			Build.Button(in_Root, "Settings", "Settings", in_Menu, "OnSettingsButtonClicked");
			Build.Button(in_Root, "Help", "Help", in_Menu, "OnHelpButtonClicked");
			Build.Button(in_Root, "Exit", "Exit", in_Menu, "OnExitButtonClicked");
		}

		private static void LevelEvaluationContent(LevelEvaluationMenu in_Menu, Transform in_Root)
		{
			Transform intro = Content(in_Root, "Intro");
			Build.Label(intro, "Text", "Well done!");
			Build.Button(intro, "Continue", "Continue", in_Menu, "OnContinueButtonPressed");
			Transform victory = Content(in_Root, "Victory");
			Build.Label(victory, "Text", "Victory!");
			Sequences.AddRating(victory);
			Transform defeat = Content(in_Root, "Defeat");
			Build.Label(defeat, "Text", "Defeat!");
			Button continueButton = Build.Button(victory, "Continue", "Continue", in_Menu, "OnContinueButtonPressed");
			Build.Button(in_Root, "Replay", "Replay", in_Menu, "OnReplayButtonPressed");
			Build.Button(in_Root, "LevelMap", "Level Map", in_Menu, "OnLevelSelectionButtonPressed");
			Build.Set(in_Menu, "m_TargetMenu", MenuID.LevelSelection, "m_IntroGO", intro.gameObject, "m_VictoryGO", victory.gameObject,
				"m_DefeatGO", defeat.gameObject, "m_ContinueButton", continueButton);
		}

		private static RectTransform Content(Transform in_Parent, string in_Name)
		{
			return Build.Object(in_Name, in_Parent).AddComponent<RectTransform>();
		}
	}
}
