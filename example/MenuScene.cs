// The "menu" scene, as its scene file would hold it: the persistent "GameEngine" (game parameters
// and assets, level manager, menus, dialogs, gestures, audio, fader), the blurred menu background
// and the cameras.
using System.Collections.Generic;
using DorneBex;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Premium;
using DorneBex.BaF.UI;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class MenuScene
	{
		/// <summary>
		/// Filled on the first call to Sounds and returned on every later call, so each load of the
		/// scene hands its AudioManager the same SoundData array with the same clips.
		/// </summary>
		private static AudioManager.SoundData[] g_Sounds;

		public static void Build()
		{
			// A second load of the scene builds a second GameEngine; its DontDestroyOnLoad, GameParams
			// and managers remove the newcomer and keep the first.
			GameObject engine = Example.Build.Object("GameEngine");
			engine.AddComponent<DontDestroyOnLoad>();
			// The arguments after the object come in field-name and value pairs; GameParams gets
			// the unit, global-parameter and premium-item databases, each loaded from assets by
			// name.
			Example.Build.Add<GameParams>(engine,
				"m_UnitDatabase", Assets.Load<UnitDatabase>("UnitDatabase"),
				"m_GlobalParameters", Assets.Load<GlobalParameters>("GlobalParameters"),
				"m_PremiumItemDatabase", Assets.Load<PremiumItemDatabase>("PremiumItemDatabase"));
			LevelContent.AddLevelManager(engine);
			engine.AddComponent<GestureManager>();
			Example.Build.Add<FPSSetter>(engine, "m_TargetFPS", 30);
			engine.AddComponent<MouseDetection>();
			Example.Build.Add<AudioManager>(engine, "m_Sounds", Sounds());
			engine.AddComponent<PremiumPurchaseManager>();
			ShopContent.AddStore(engine);
			// The UI camera is parented to the engine object, as the canvas below is.
			Example.Build.Object("UICamera", engine.transform, "UICamera").AddComponent<Camera>();

			// The canvas, and with it the menus, the dialogs and the fader, sits under the engine
			// object, while the background and the main camera made at the end are given no
			// parent.
			GameObject canvas = Example.Build.Object("Canvas", engine.transform);
			canvas.AddComponent<RectTransform>();
			canvas.AddComponent<Canvas>();

			GameObject menus = Example.Build.Object("MenuManager", canvas.transform);
			// The menus are laid out in a 1920 by 1080 area.
			menus.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
			// MenuManager receives the menus in this order: the shared menus from Menus, then the
			// level and help menus, then the story menu last.
			List<MenuData> menuList = new List<MenuData>();
			Menus.Add(menuList);
			LevelContent.AddMenus(menuList);
			HelpContent.AddMenus(menuList);
			menuList.Add(Sequences.StoryMenu());
			Example.Build.Add<MenuManager>(menus, "m_Menus", menuList);

			// The sequence dialog goes straight under the canvas before the dialog manager and the
			// fader, so it comes earlier in the canvas's child order, and Unity UI draws later
			// siblings over earlier ones.
			Sequences.AddDialog(canvas.transform);

			GameObject dialogs = Example.Build.Object("ModalDialogManager", canvas.transform);
			dialogs.AddComponent<RectTransform>();
			Example.Build.Add<ModalDialogManager>(dialogs, "m_Dialogs", Menus.Dialogs());

			GameObject fader = Example.Build.Object("ScreenFader", canvas.transform);
			fader.AddComponent<RectTransform>();
			// The fader's Image sits on the fader object itself and is handed to ScreenFader as
			// its m_Image.
			Example.Build.Add<ScreenFader>(fader, "m_Image", fader.AddComponent<Image>());

			GameObject background = Example.Build.Object("_MenuBackground");
			Example.Build.Image(background.transform, "Background_Blurred");

			// With a null parent the main camera is made at the root of the scene.
			Example.Build.Object("Main Camera", null, "MainCamera").AddComponent<Camera>();
		}

		// The music: the menu theme and the level's tracks, each looping.
		private static AudioManager.SoundData[] Sounds()
		{
			// Only the first call builds the array; the clips are then reused.
			if (g_Sounds == null)
			{
				g_Sounds = new[]
				{
					Sound(SoundType.Music_Menu, "MenuTheme"),
					Sound(SoundType.Music_Ingame_NoWave, "LevelTheme"),
					Sound(SoundType.Music_Ingame_Wave, "WaveTheme"),
					Sound(SoundType.Music_Ingame_WaveCompleted, "WaveCompletedTheme"),
					Sound(SoundType.Music_Pause, "PauseTheme"),
				};
			}
			return g_Sounds;
		}

		private static AudioManager.SoundData Sound(SoundType in_Type, string in_Clip)
		{
			// Each clip is a new AudioClip named after the given text, with its m_Length field set
			// to 120, so every track reports the same length.
			AudioClip clip = new AudioClip();
			clip.name = in_Clip;
			Host.SetField(clip, "m_Length", 120f);
			// Each SoundData holds exactly one clip.
			return new AudioManager.SoundData { soundType = in_Type, clips = new[] { clip } };
		}
	}
}
