// The shop and research prefabs as their prefab files would hold them, the in-app purchase packs of
// the GameEngine, the icons the data assets name (blank sprites registered by name), and the
// honeydew and item counts a player sees in the menus and the HUD.
using System;
using System.Collections.Generic;
using System.Text;
using DorneBex;
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;
using DorneBex.BaF.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class ShopContent
	{
		private static readonly string[] IconNames =
		{
			"Icon_Key", "Icon_DungBeetleBall", "Icon_BlackNinjaWasp", "Icon_LevelPack",
			"Icon_ResearchSpeed", "Icon_BeeProductionSpeed", "Icon_BeeMovementSpeed", "Icon_GlobalNectarCapacity",
			"Icon_WaterBoostDuration", "Icon_HoneyDewRegeneration", "Icon_InitialTowerLevel", "Icon_Enemy_Flea", "Icon_Enemy_HornetSoldier",
			"Icon_Enemy_HornetFighter", "Icon_Enemy_BeeWolf", "Icon_Enemy_Moth", "Icon_Enemy_HornetThief",
		};

		private static readonly PermanentUpgradeType[] UpgradeTypes =
		{
			PermanentUpgradeType.GlobalNectarCapacity, PermanentUpgradeType.BeeProductionSpeed, PermanentUpgradeType.WaterBoostDuration,
			PermanentUpgradeType.InitialTowerLevel, PermanentUpgradeType.HoneyDewRegeneration, PermanentUpgradeType.ResearchSpeed,
			PermanentUpgradeType.BeeMovementSpeed,
		};

		private static PermanentUpgradeItemController g_Card;

		// Blank sprites of the names the data assets give their icons, before any asset is read.
		public static void RegisterIcons()
		{
			foreach (string name in IconNames)
			{
				Build.Prefab(name, () =>
				{
					Sprite sprite = new Sprite();
					sprite.name = name;
					Host.SetField(sprite, "m_Rect", new Rect(0f, 0f, 128f, 128f));
					return sprite;
				});
			}
		}

		// The store's honeydew packs: the product and the honeydew it grants.
		public static void AddStore(GameObject in_Engine)
		{
			int[] amounts = { 500, 1200, 2500, 6000 };
			List<PremiumCurrencyPackage> packages = new List<PremiumCurrencyPackage>();
			for (int i = 0; i < amounts.Length; i++)
			{
				packages.Add(new PremiumCurrencyPackage { productType = (PremiumProductType)i, amount = amounts[i] });
			}
			Build.Add<UnityIAPIntegration>(in_Engine, "m_Packages", packages);
		}

		// Tab 0 honeydew packs, 1-3 item packs (keys, dung beetle balls, black ninja wasps), 4 the level
		// pack; the item tabs follow their feature unlocks.
		public static void Shop(ShopMenu in_Menu, Transform in_Root)
		{
			Build.Label(in_Root, "Title", "Shop");
			Transform[] tabs = Tabs(in_Menu, in_Root, new[] { "HoneyDew", "Keys", "DungBeetleBall", "BlackNinjaWasp", "LevelPack" },
				new[] { "Honeydew", "Keys", "Dung Beetle Balls", "Black Ninja Wasps", "Level Pack" },
				new[] { FeatureType.Shop, FeatureType.Shop_Keys, FeatureType.Shop_DungBeetleBall, FeatureType.Shop_BlackNinjaWasp, FeatureType.Shop });
			foreach (PremiumProductType product in Enum.GetValues(typeof(PremiumProductType)))
			{
				Entry<PremiumCurrencyItemController>(tabs[0], product.ToString(), "m_ItemID", product);
			}
			string[] packs = { "Key", "DungBeetleBall", "BlackNinjaWasp" };
			for (int i = 0; i < packs.Length; i++)
			{
				PremiumItemController item = Entry<PremiumItemController>(tabs[i + 1], packs[i], "m_ItemPackage", Assets.Load<PremiumItemPackage>("PremiumItemPackage_" + packs[i]));
				Build.Set(item, "m_AmountLabel", Build.Label(item.transform, "Amount"));
			}
			GameObject levelPack = Build.Object("LevelPackage", tabs[4]);
			ShopLevelPackageController controller = levelPack.AddComponent<ShopLevelPackageController>();
			GameObject unlocked = Build.Object("Unlocked", levelPack.transform);
			Build.Label(unlocked.transform, "Label", "Unlocked");
			unlocked.SetActive(false);
			Build.Set(controller, "m_PriceLabel", Build.Label(levelPack.transform, "Price"),
				"m_DescriptionLabel", Build.Label(levelPack.transform, "Description", "Unlocks the levels after level 11."),
				"m_LevelPackage", Assets.Load<LevelPackage>("LevelPackage"), "m_UnlockedBackground", unlocked,
				"m_UnlockButton", Build.Button(levelPack.transform, "UnlockLevelPack", "Unlock", controller, "HandlePurchaseButtonClicked").gameObject,
				"m_UnlockedDescriptionColor", new Color(0.5f, 0.5f, 0.5f, 1f));
			Build.Button(in_Root, "Back", "Back", in_Menu, "OnBackPressed");
		}

		// The research screen: a tab of permanent upgrades, a card each, and Back.
		public static void Research(ShopMenu in_Menu, Transform in_Root)
		{
			Build.Label(in_Root, "Title", "Research");
			Transform tab = Tabs(in_Menu, in_Root, new[] { "Permanent" }, new[] { "Permanent Upgrades" }, new[] { FeatureType.Research_Permanent })[0];
			ScrollRect scroll = Build.Object("ScrollView", tab).AddComponent<ScrollRect>();
			RectTransform list = Build.Object("Cards", scroll.transform).AddComponent<RectTransform>();
			if (g_Card == null)
			{
				g_Card = Build.Prefab("PermanentUpgradeItem", Card);
			}
			Build.Add<PermanentUpgradesController>(tab.gameObject, "m_UpgradeTypes", new List<PermanentUpgradeType>(UpgradeTypes), "m_ScrollRect", scroll,
				"m_ScrollListRoot", list, "m_PermanentUpgradeItemPrefab", g_Card, "m_Margin", 20f);
			Build.Button(in_Root, "Back", "Back", in_Menu, "OnBackPressed");
		}

		// A permanent upgrade's card: name, description, icon, a mark per level, the price and time of
		// the next level, and the research (start) and skip buttons; the time left shows on the skip
		// button.
		private static PermanentUpgradeItemController Card()
		{
			GameObject root = Build.Object("PermanentUpgradeItem");
			root.AddComponent<RectTransform>().sizeDelta = new Vector2(300f, 600f);
			PermanentUpgradeItemController card = root.AddComponent<PermanentUpgradeItemController>();
			Text description = Build.Label(root.transform, "Description");
			description.gameObject.AddComponent<RectTransform>();
			Image icon = Build.Image(root.transform, "Icon");
			icon.gameObject.AddComponent<RectTransform>();
			LevelIconController[] levels = new LevelIconController[3];
			for (int i = 0; i < levels.Length; i++)
			{
				GameObject level = Build.Object("Level" + (i + 1), root.transform);
				foreach (string part in new[] { "EmptyIcon", "HighlightedIcon", "FilledIcon", "FilledFinalIcon" })
				{
					Build.Image(level.transform, part);
				}
				Build.Label(level.transform, "Label");
				levels[i] = level.AddComponent<LevelIconController>();
			}
			Button start = Build.Button(root.transform, "StartResearch", "Research", card, "OnUnlockButtonClicked");
			Button skip = Build.Button(root.transform, "SkipResearch", "Skip", card, "OnSkipResearchButtonClicked");
			Build.Set(card, "m_UpgradeNameLabel", Build.Label(root.transform, "Name"), "m_UpgradeDescriptionLabel", description, "m_Icon", icon,
				"m_LockedImage", Build.Image(root.transform, "Locked"), "m_LevelIcons", levels,
				"m_UnlockPriceLabel", Build.Label(start.transform, "Price"), "m_TotalTimeLabel", Build.Label(start.transform, "TotalTime"),
				"m_StartResearchButton", start, "m_SkipResearchButton", skip, "m_RemainingTimeLabel", Build.Label(skip.transform, "RemainingTime"));
			return card;
		}

		// The wallet a player sees in the shop, the menus and the level's HUD.
		public static void Wallet(StringBuilder in_Text)
		{
			in_Text.AppendLine("wallet: honeydew " + PersistenceManager.GetHoneyDewAmount() + ", keys " + PersistenceManager.GetPremiumItemAmount(PremiumItemType.Key)
				+ ", dung beetle balls " + PersistenceManager.GetPremiumItemAmount(PremiumItemType.DungBeetleBall)
				+ ", black ninja wasps " + PersistenceManager.GetPremiumItemAmount(PremiumItemType.BlackNinjaWasp));
		}

		// A tab bar of buttons, each enabled while its feature is unlocked if one is given, each with a content container.
		public static Transform[] Tabs(MenuBaseComponent in_Menu, Transform in_Root, string[] in_Names, string[] in_Captions, FeatureType[] in_Features)
		{
			GameObject tabBar = Build.Object("TabBar", in_Root);
			TabButtonController[] buttons = new TabButtonController[in_Names.Length];
			GameObject[] containers = new GameObject[in_Names.Length];
			Transform[] contents = new Transform[in_Names.Length];
			for (int i = 0; i < in_Names.Length; i++)
			{
				Button button = Build.Button(tabBar.transform, in_Names[i] + "Tab", in_Captions[i]);
				button.gameObject.AddComponent<Animator>();
				if (in_Features != null)
				{
					Build.Add<FeatureActivator>(button.gameObject, "m_FeatureType", in_Features[i]);
				}
				buttons[i] = button.gameObject.AddComponent<TabButtonController>();
				containers[i] = Build.Object(in_Names[i] + "Content", in_Root);
				contents[i] = containers[i].transform;
				Build.Label(contents[i], "Caption", in_Captions[i]);
			}
			Build.Set(in_Menu, "m_TabBar", Build.Add<TabBarController>(tabBar, "m_TabButtons", buttons, "m_ContentContainers", containers));
			return contents;
		}

		// A shop entry: its icon, description and price, and a buy button of its own name.
		private static T Entry<T>(Transform in_Tab, string in_Name, params object[] in_Fields) where T : AbstractShopItemController
		{
			GameObject entry = Build.Object(in_Name, in_Tab);
			T item = entry.AddComponent<T>();
			Build.Button(entry.transform, "Buy" + in_Name, "Buy", item, "OnClicked");
			Build.Set(item, "m_Icon", Build.Image(entry.transform, "Icon"), "m_DescriptionLabel", Build.Label(entry.transform, "Description"),
				"m_PriceLabel", Build.Label(entry.transform, "Price"));
			Build.Set(item, in_Fields);
			return item;
		}
	}
}
