// The menu and dialog prefabs the "menu" scene's MenuManager and ModalDialogManager open, as their
// prefab files would hold them: main menu, settings, credits, privacy policy, shop, research, and a
// dialog per ModalDialogType the game creates. Each menu's "Close" clip calls
// OnCloseAnimationFinished when it ends. Built once; the scene reuses them on every load.
using System;
using System.Collections.Generic;
using DorneBex;
using DorneBex.BaF.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Builds the menu and dialog data once and hands out the cached lists; Add copies the menus
	/// into a caller's list, and Dialogs returns its list itself.
	/// </summary>
	public static class Menus
	{
		// The length of a menu's Close clip.
		public const float CloseTime = 0.5f;

		/// <summary>
		/// Both caches stay null until the first call to Add or Dialogs, and after that the same
		/// MenuData and DialogData objects and their prefabs are reused.
		/// </summary>
		private static List<MenuData> g_Menus;
		private static List<ModalDialogManager.DialogData> g_Dialogs;

		/// <summary>
		/// The six cached menus are appended to the caller's list, which is not cleared first, so
		/// passing the same list twice adds each menu twice.
		/// </summary>
		public static void Add(List<MenuData> in_Menus)
		{
			if (g_Menus == null)
			{
				// The two flags are m_IsExclusive, then m_IsHistoryEnabled: the main menu is
				// exclusive with history, settings and credits keep history only, privacy has
				// neither, and shop and research are exclusive without history.
				g_Menus = new List<MenuData>
				{
					Menu<MainMenu>("MainMenu", MenuID.MainMenu, true, true, MainMenuContent),
					Menu<SettingsMenu>("SettingsMenu", MenuID.Settings, false, true, SettingsContent),
					Menu<CreditsMenu>("CreditsMenu", MenuID.Credits, false, true, CreditsContent),
					Menu<PrivacyPolicyMenu>("PrivacyPolicyMenu", MenuID.PrivacyPolicy, false, false, PrivacyContent),
					Menu<ShopMenu>("ShopMenu", MenuID.Shop, true, false, ShopContent.Shop),
					Menu<ShopMenu>("ResearchMenu", MenuID.Research, true, false, ShopContent.Research),
				};
			}
			in_Menus.AddRange(g_Menus);
		}

		/// <summary>
		/// The cached list itself is returned, so a change a caller makes to it shows on every
		/// later load.
		/// </summary>
		public static List<ModalDialogManager.DialogData> Dialogs()
		{
			if (g_Dialogs == null)
			{
				g_Dialogs = new List<ModalDialogManager.DialogData>
				{
					Dialog<ModalDialog>(ModalDialogType.Generic, "GenericDialog", ButtonConfigType.None, null),
					Dialog<ItemPurchaseConfirmation>(ModalDialogType.ItemPurchaseConfirmation, "ItemPurchaseConfirmation", ButtonConfigType.YesNo, (dialog, t) =>
						Build.Set(dialog, "m_Icon", Build.Image(t, "Icon"), "m_NameLabel", Build.Label(t, "Name"), "m_AmountLabel", Build.Label(t, "Amount"), "m_PriceLabel", Build.Label(t, "Price"))),
					Dialog<GenericUnlockConfirmation>(ModalDialogType.GenericUnlockConfirmation, "GenericUnlockConfirmation", ButtonConfigType.YesNo, (dialog, t) =>
						Build.Set(dialog, "m_TextLabel", Build.Label(t, "Text"), "m_PriceLabel", Build.Label(t, "Price"))),
					Dialog<SkipResearchConfirmation>(ModalDialogType.SkipTimeConfirmation, "SkipResearchConfirmation", ButtonConfigType.YesNo, (dialog, t) =>
						Build.Set(dialog, "m_PriceLabel", Build.Label(t, "Price"))),
					Dialog<UnlockPermanentUpgradeConfirmation>(ModalDialogType.UnlockPermanentUpgradeConfirmation, "UnlockPermanentUpgradeConfirmation", ButtonConfigType.YesNo, (dialog, t) =>
						Build.Set(dialog, "m_Icon", Build.Image(t, "Icon"), "m_NameLabel", Build.Label(t, "Name"), "m_PriceLabel", Build.Label(t, "Price"), "m_TimeLabel", Build.Label(t, "Time"))),
					Dialog<ResearchCompletedDialog>(ModalDialogType.ResearchCompleted, "ResearchCompletedDialog", ButtonConfigType.Ok, (dialog, t) =>
					{
						Build.Label(t, "Title", "Research completed!");
						Build.Set(dialog, "m_Icon", Build.Image(t, "Icon"), "m_NameLabel", Build.Label(t, "Name"));
					}),
				};
			}
			return g_Dialogs;
		}

		// A menu prefab: a RectTransform with the menu component and an Animator whose Close clip ends
		// with OnCloseAnimationFinished.
		public static MenuData Menu<T>(string in_Name, MenuID in_ID, bool in_IsExclusive, bool in_IsHistoryEnabled, Action<T, Transform> in_Content) where T : MenuBaseComponent
		{
			// The lambda builds the object tree, and Build.Prefab receives it together with the
			// name; MenuData keeps the returned transform as the prefab.
			Transform prefab = Build.Prefab(in_Name, () =>
			{
				GameObject root = Build.Object(in_Name);
				root.AddComponent<RectTransform>();
				root.AddComponent<Animator>();
				// The menu component exists before the content runs, so the content can bind
				// buttons and fields to it.
				T menu = Build.Add<T>(root, "m_MenuID", in_ID, "m_IsExclusive", in_IsExclusive, "m_IsHistoryEnabled", in_IsHistoryEnabled);
				in_Content(menu, root.transform);
				// The Close event is registered after the content at CloseTime, 0.5, which is the
				// end of the Close clip.
				Animator.RegisterEvent(root, "Close", "OnCloseAnimationFinished", CloseTime);
				return root.transform;
			});
			return new MenuData { id = in_ID, prefab = prefab };
		}

		private static void MainMenuContent(MainMenu in_Menu, Transform in_Root)
		{
			Build.Label(in_Root, "Title", "Main Menu");
			Build.Button(in_Root, "Play", "Play", in_Menu, "OnPlayPressed");
			FeatureButton(in_Root, "Tech", "Research", FeatureType.Research, in_Menu, "OnTechPressed");
			FeatureButton(in_Root, "Shop", "Shop", FeatureType.Shop, in_Menu, "OnShopPressed");
			Build.Button(in_Root, "Settings", "Settings", in_Menu, "OnSettingsPressed");
			// The quit button is kept so that its GameObject can be passed as m_QuitButton below.
			Button quit = Build.Button(in_Root, "Quit", "Quit", in_Menu, "ShowQuitDialog");
			Build.Button(in_Root, "AddHoneyDew", "Add 1000 Honeydew", in_Menu, "AddHoneyDewButtonPressed");
			Build.Button(in_Root, "ResetProfile", "Reset Profile", in_Menu, "ResetProfileButtonPressed");
			// The unlock buttons are made through ButtonLabel, so each field receives the button's
			// Label text rather than the button itself.
			Build.Set(in_Menu,
				"m_VersionLabel", Build.Label(in_Root, "Version"),
				"m_HoneyBee", Build.Image(in_Root, "HoneyBee").gameObject,
				"m_Rambee", Build.Image(in_Root, "Rambee").gameObject,
				"m_UnlockLevelsLabel", ButtonLabel(in_Root, "UnlockLevels", in_Menu, "UnlockLevelsButtonPressed"),
				"m_UnlockShopLabel", ButtonLabel(in_Root, "UnlockShop", in_Menu, "UnlockShopButtonPressed"),
				"m_UnlockResearchLabel", ButtonLabel(in_Root, "UnlockResearch", in_Menu, "UnlockResearchButtonPressed"),
				"m_QuitButton", quit.gameObject);
		}

		private static void SettingsContent(SettingsMenu in_Menu, Transform in_Root)
		{
			Build.Label(in_Root, "Title", "Settings");
			// The ToggleButton components that Toggle returns become the menu's sound and music
			// toggles.
			Build.Set(in_Menu, "m_SoundToggle", Toggle(in_Root, "SoundToggle", "Sound"), "m_MusicToggle", Toggle(in_Root, "MusicToggle", "Music"));
			Build.Button(in_Root, "Credits", "Credits", in_Menu, "OnCreditsPressed");
			Build.Button(in_Root, "Back", "Back", in_Menu, "OnBackPressed");
		}

		private static void CreditsContent(CreditsMenu in_Menu, Transform in_Root)
		{
			Build.Label(in_Root, "Title", "Credits");
			// The content RectTransform sits under the ScrollRect's object, and both are handed to
			// the menu below.
			ScrollRect scroll = Build.Object("ScrollView", in_Root).AddComponent<ScrollRect>();
			RectTransform content = Build.Object("Content", scroll.transform).AddComponent<RectTransform>();
			string[] lines = { "A tower defence game about bees", "Design, code, art, music and sound: the bee team", "Thanks to every bee out there", "Thanks for playing!" };
			// The labels are named from 1 and placed 600 units apart going down: Line1 is at 0,
			// Line2 at -600 and Line4 at -1800.
			for (int i = 0; i < lines.Length; i++)
			{
				Build.Label(content, "Line" + (i + 1), lines[i]).transform.localPosition = new Vector3(0f, -600f * i, 0f);
			}
			// The credits menu gets a scroll speed of 2 along with the scroll rect and its
			// content.
			Build.Set(in_Menu, "m_ScrollSpeed", 2f, "m_ScrollRect", scroll, "m_ScrollContent", content);
			Build.Button(in_Root, "Privacy", "Privacy Policy", in_Menu, "OnPrivacyButtonPressed");
			Build.Button(in_Root, "DeutschlandSummt", "deutschland-summt.de", in_Menu, "OnDeutschlandSummtButtonPressed");
			Build.Button(in_Root, "Close", "Close", in_Menu, "OnCloseButtonPressed");
		}

		private static void PrivacyContent(PrivacyPolicyMenu in_Menu, Transform in_Root)
		{
			Build.Label(in_Root, "Title", "Privacy Policy");
			ScrollRect scroll = Build.Object("ScrollView", in_Root).AddComponent<ScrollRect>();
			RectTransform content = Build.Object("Content", scroll.transform).AddComponent<RectTransform>();
			// The privacy text is a single label, so the scroll content holds one child.
			Build.Label(content, "Text", "Your progress and settings are stored on this device only.");
			Build.Set(in_Menu, "m_ScrollRect", scroll, "m_ScrollContent", content);
			Build.Button(in_Root, "Close", "Close", in_Menu, "OnCloseButtonPressed");
		}

		// A button whose label the menu sets.
		private static Text ButtonLabel(Transform in_Parent, string in_Name, Component in_Target, string in_Handler)
		{
			// The button is made with a null caption, and a separate child named Label is added;
			// the returned Text is what the menu sets.
			return Build.Label(Build.Button(in_Parent, in_Name, null, in_Target, in_Handler).transform, "Label");
		}

		// A button enabled while its feature is unlocked.
		private static void FeatureButton(Transform in_Parent, string in_Name, string in_Label, FeatureType in_Feature, Component in_Target, string in_Handler)
		{
			// The FeatureActivator goes on the button's own object and is given the feature type
			// it tracks.
			Build.Add<FeatureActivator>(Build.Button(in_Parent, in_Name, in_Label, in_Target, in_Handler).gameObject, "m_FeatureType", in_Feature);
		}

		// A toggle showing "<caption>: on" while active and "<caption>: off" while not.
		private static ToggleButton Toggle(Transform in_Parent, string in_Name, string in_Caption)
		{
			Button button = Build.Button(in_Parent, in_Name);
			// Both captions are children of the button; for the caption "Sound" they read "Sound:
			// on" and "Sound: off".
			RectTransform on = Build.Label(button.transform, "On", in_Caption + ": on").gameObject.AddComponent<RectTransform>();
			RectTransform off = Build.Label(button.transform, "Off", in_Caption + ": off").gameObject.AddComponent<RectTransform>();
			// Off starts inactive, so a new toggle shows its "on" caption.
			off.gameObject.SetActive(false);
			return Build.Add<ToggleButton>(button.gameObject, "m_ActiveTransform", on, "m_InactiveTransform", off);
		}

		// A dialog prefab: the message and the buttons of its type (a generic dialog, None, holds Ok, Yes
		// and No, which ModalDialog shows per ButtonConfigType), plus the typed dialog's own fields.
		private static ModalDialogManager.DialogData Dialog<T>(ModalDialogType in_Type, string in_Name, ButtonConfigType in_Buttons, Action<T, Transform> in_Content) where T : ModalDialog
		{
			T prefab = Build.Prefab(in_Name, () =>
			{
				GameObject root = Build.Object(in_Name);
				root.AddComponent<RectTransform>();
				T dialog = root.AddComponent<T>();
				// Every dialog gets a message label; Ok yields only an Ok button, YesNo yields Yes
				// and No, and None yields all three.
				Build.Set(dialog,
					"m_MessageLabel", Build.Label(root.transform, "Message"),
					"m_OkButton", in_Buttons != ButtonConfigType.YesNo ? DialogButton(root.transform, "Ok", ModalDialogResult.Ok) : null,
					"m_YesButton", in_Buttons != ButtonConfigType.Ok ? DialogButton(root.transform, "Yes", ModalDialogResult.Yes) : null,
					"m_NoButton", in_Buttons != ButtonConfigType.Ok ? DialogButton(root.transform, "No", ModalDialogResult.No) : null);
				// The null-conditional call lets the generic dialog pass no content.
				in_Content?.Invoke(dialog, root.transform);
				return dialog;
			});
			return new ModalDialogManager.DialogData { type = in_Type, prefab = prefab };
		}

		private static GameObject DialogButton(Transform in_Parent, string in_Name, ModalDialogResult in_Result)
		{
			// The button's caption is the same as its name, such as "Yes".
			Button button = Build.Button(in_Parent, in_Name, in_Name);
			// Each button carries the ModalDialogResult it stands for.
			Build.Add<ModalDialogButton>(button.gameObject, "m_Result", in_Result);
			return button.gameObject;
		}
	}
}
