/*
 * Builds the hex menu's buttons anew each time it is opened for a tile or a building, and carries
 * out whichever action is clicked. InitialiseForTile and InitialiseForBuilding both start with
 * Clear, which destroys the old buttons and stores the coordinates that the click handlers later
 * read, so one of them must run before any button is used. Each handler first asks
 * ScriptSequenceManager.ValidateInteraction, then checks the price or premium stock, pays, acts
 * through Level and closes the menu through GUIManager. If any check fails, the menu stays open.
 */
using System.Collections.Generic;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.Units;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// The menu on a hex: on a free tile it builds the unlocked towers and places the scorpion and
	/// dung beetle ball; on the hive it makes worker bees and sends the black ninja wasp; on a tower
	/// it levels up, upgrades and sells. The scorpion, the items and the upgrades are offered once
	/// their feature is unlocked. Each entry is a button named after its action, labelled
	/// with its price.
	/// </summary>
	public class HexMenu : MonoBehaviour
	{
		/// <summary>
		/// One copy is made per entry, and its child Text, even an inactive one, takes the label.
		/// </summary>
		[SerializeField]
		private Button m_ButtonPrefab;

		[SerializeField]
		private ScorpionHeal m_ScorpionPrefab;

		[SerializeField]
		private GameObject m_DungBeetleBallPrefab;

		[SerializeField]
		private BlackNinjaWasp m_BlackNinjaWaspPrefab;

		/// <summary>
		/// Every button made since the last Clear, so that the next Clear can destroy them.
		/// </summary>
		private List<Button> m_Buttons = new List<Button>();
		/// <summary>
		/// Set only in a hive's menu, so Update can grey it out; Clear resets it to null.
		/// </summary>
		private Button m_BuildBeeButton;
		/// <summary>
		/// Null in a tile menu; LevelUp, Upgrade and Sell act on it.
		/// </summary>
		private Building m_Building;
		/// <summary>
		/// The hex the menu belongs to: towers, bees, scorpions and items are placed from it, and
		/// the menu itself sits on its world position.
		/// </summary>
		private AxialCoords m_Coords;

		public void InitialiseForTile(AxialCoords in_Coords)
		{
			Clear(in_Coords);

			foreach (UnitManager.UnitType towerType in UnitManager.towerTypes)
			{
				FriendlyUnitAttributeContainer data = GameParams.unitDB.GetFriendlyUnitData(towerType);
				// Towers with no database entry, or not yet unlocked, get no button.
				if (data != null && PersistenceManager.IsTowerUnlocked(towerType))
				{
					// Each closure gets its own copy of the type, so every button builds the tower
					// it is labelled with.
					UnitManager.UnitType type = towerType;
					AddButton("Build" + type, GetTitle(data) + " " + FormatPrice(data.price), () => BuildTower(type));
				}
			}

			if (PersistenceManager.IsFeatureUnlocked(FeatureType.ScorpionButton))
			{
				AddButton("Scorpion", "Scorpion " + FormatPrice(GameParams.globalParameters.scorpionPrice), PlaceScorpion);
			}
			AddPremiumItemButton(PremiumItemType.DungBeetleBall, FeatureType.DungBallButton, PlaceDungBeetleBall);
			AddButton("Close", "Close", OnCloseButtonClicked);
		}

		public void InitialiseForBuilding(Building in_Building)
		{
			// Clear sets m_Building to null, so it is assigned afterwards.
			Clear(in_Building.coords);
			m_Building = in_Building;

			if (in_Building is BeeHive)
			{
				FriendlyUnitAttributeContainer beeData = GameParams.unitDB.GetFriendlyUnitData(UnitManager.UnitType.WorkerBee);
				m_BuildBeeButton = AddButton("BuildBee", GetTitle(beeData) + " " + FormatPrice(beeData.price), BuildBee);
				AddPremiumItemButton(PremiumItemType.BlackNinjaWasp, FeatureType.NinjaWaspButton, SendBlackNinjaWasp);
			}
			else
			{
				FriendlyUnitData unitData = in_Building.unitData as FriendlyUnitData;
				// The price is looked up for level + 1 and captured by the button's closure, so
				// the amount paid is the one shown when the menu opened.
				ResourcePackage levelUpPrice = GameParams.globalParameters.GetLevelUpPrice(in_Building.unitType, unitData.level + 1);
				if (unitData.level < FriendlyUnitData.MAX_LEVEL && levelUpPrice != null)
				{
					// The label shows level + 2, so a tower at level 0 reads Level 2. There is no
					// button at MAX_LEVEL or when no price exists for the next level.
					AddButton("LevelUp", "Level " + (unitData.level + 2) + " " + FormatPrice(levelUpPrice), () => LevelUp(levelUpPrice));
				}

				FriendlyUnitAttributeContainer data = GameParams.unitDB.GetFriendlyUnitData(in_Building.unitType);
				// Upgrades need an upgrade list and the unlocked feature, and each upgrade target
				// must itself be an unlocked tower.
				if (data != null && data.upgrades != null && PersistenceManager.IsFeatureUnlocked(FeatureType.UpgradeTowerHexButton))
				{
					foreach (FriendlyUnitAttributeContainer upgrade in data.upgrades)
					{
						if (upgrade != null && PersistenceManager.IsTowerUnlocked(upgrade.unitType))
						{
							FriendlyUnitAttributeContainer upgradeData = upgrade;
							AddButton("Upgrade" + upgrade.unitType, GetTitle(upgrade) + " " + FormatPrice(upgrade.price), () => Upgrade(upgradeData));
						}
					}
				}

				AddButton("Sell", "Sell +" + FormatPrice(unitData.sellValue), Sell);
			}

			AddButton("Close", "Close", OnCloseButtonClicked);
		}

		public void OnCloseButtonClicked()
		{
			// When the running script sequence refuses the interaction, the menu stays open.
			if (ScriptSequenceManager.ValidateInteraction(InteractionType.CloseHexMenu, new InteractionData()))
			{
				GUIManager.Instance().CloseHexMenu();
			}
		}

		/// <summary>
		/// A new worker bee can be made once the hive's cooldown has run out.
		/// </summary>
		private void Update()
		{
			if (m_BuildBeeButton != null)
			{
				// A normalized cooldown above 0 means the hive is still recovering; at 0 or below,
				// the button becomes clickable again.
				m_BuildBeeButton.interactable = Level.Instance().GetRemainingNormalizedWorkerCooldown() <= 0.0f;
			}
		}

		private void BuildTower(UnitManager.UnitType in_Type)
		{
			if (!ScriptSequenceManager.ValidateInteraction(InteractionType.BuildTower, new InteractionData()))
			{
				return;
			}

			// A null building leaves the menu open and the grid unchanged.
			Building building = Level.Instance().ProduceBuilding(in_Type);
			if (building != null)
			{
				// As for the level's own towers: the tower takes the tile, which becomes a tower tile.
				building.coords = m_Coords;
				HexGrid hexGrid = Level.Instance().GetHexGrid();
				hexGrid.ReplaceHexTile(hexGrid.GetHexTile(m_Coords), HexGridManager.Instance().CreateHexTile(HexTile.TileType.Tower), false);
				GUIManager.Instance().CloseHexMenu();
			}
		}

		/// <summary>
		/// New bees appear next to the hive, where the level's first bees start.
		/// </summary>
		private void BuildBee()
		{
			if (!ScriptSequenceManager.ValidateInteraction(InteractionType.BuildBee, new InteractionData()))
			{
				return;
			}

			MobileUnit workerBee = Level.Instance().ProduceMobileUnit(UnitManager.UnitType.WorkerBee);
			if (workerBee != null)
			{
				// This is an axial neighbour (q - 1, r + 1): a hive at (3, 2) puts the bee at (2,
				// 3).
				workerBee.coords = new AxialCoords(m_Coords.q - 1, m_Coords.r + 1);
				GUIManager.Instance().CloseHexMenu();
			}
		}

		private void LevelUp(ResourcePackage in_Price)
		{
			ResourceContainer resources = Level.Instance().GetResources();
			// Funds are checked here because the button is clickable whatever the resources are;
			// payment comes before the level is raised.
			if (ScriptSequenceManager.ValidateInteraction(InteractionType.UpdateTower, new InteractionData()) && resources.HasEnoughResources(in_Price))
			{
				Level.Instance().RemoveResources(in_Price);
				(m_Building.unitData as FriendlyUnitData).LevelUp();
				GUIManager.Instance().CloseHexMenu();
			}
		}

		private void Upgrade(FriendlyUnitAttributeContainer in_UpgradeData)
		{
			// Only a non-null result from UpgradeUnit closes the menu.
			if (ScriptSequenceManager.ValidateInteraction(InteractionType.UpgradeTower, new InteractionData()) &&
				Level.Instance().UpgradeUnit(m_Building, in_UpgradeData) != null)
			{
				GUIManager.Instance().CloseHexMenu();
			}
		}

		/// <summary>
		/// Selling gives back the tower's price.
		/// </summary>
		private void Sell()
		{
			if (!ScriptSequenceManager.ValidateInteraction(InteractionType.SellButton, new InteractionData()))
			{
				return;
			}

			// The value is taken before SellUnit runs, so the refund reflects the building as it
			// was when sold.
			ResourcePackage sellValue = (m_Building.unitData as FriendlyUnitData).sellValue;
			GUIManager.Instance().CloseHexMenu();
			Level.Instance().SellUnit(m_Building);

			foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
			{
				// Only positive amounts are credited; a resource type at 0 adds nothing.
				if (sellValue.GetResource(type) > 0.0f)
				{
					Level.Instance().GetResources().AddResources(type, sellValue.GetResource(type));
				}
			}
		}

		private void PlaceScorpion()
		{
			// The scorpion is paid in level resources, then spawned unrotated at the hex's world
			// position.
			ResourcePackage price = GameParams.globalParameters.scorpionPrice;
			if (ScriptSequenceManager.ValidateInteraction(InteractionType.ScorpionButton, new InteractionData()) &&
				Level.Instance().GetResources().HasEnoughResources(price))
			{
				Level.Instance().RemoveResources(price);
				Instantiate(m_ScorpionPrefab, GetWorldPosition(), Quaternion.identity);
				GUIManager.Instance().CloseHexMenu();
			}
		}

		private void PlaceDungBeetleBall()
		{
			if (ScriptSequenceManager.ValidateInteraction(InteractionType.DungBeetleButton, new InteractionData()) &&
				PersistenceManager.GetPremiumItemAmount(PremiumItemType.DungBeetleBall) > 0)
			{
				// One ball is taken from the saved premium stock before it is spawned and placed
				// on m_Coords.
				PersistenceManager.RemovePremiumItems(PremiumItemType.DungBeetleBall, 1);
				GameObject dungBeetleBall = Instantiate(m_DungBeetleBallPrefab, GetWorldPosition(), Quaternion.identity);
				dungBeetleBall.GetComponent<DungBeetleBall>().PlaceInLevel(m_Coords);
				GUIManager.Instance().CloseHexMenu();
			}
		}

		private void SendBlackNinjaWasp()
		{
			if (ScriptSequenceManager.ValidateInteraction(InteractionType.BlackNinjaWaspButton, new InteractionData()) &&
				PersistenceManager.GetPremiumItemAmount(PremiumItemType.BlackNinjaWasp) > 0)
			{
				PersistenceManager.RemovePremiumItems(PremiumItemType.BlackNinjaWasp, 1);
				// The wasp spawns on the hive's position and is sent straight to attack.
				BlackNinjaWasp wasp = Instantiate(m_BlackNinjaWaspPrefab, GetWorldPosition(), Quaternion.identity);
				wasp.Attack();
				GUIManager.Instance().CloseHexMenu();
			}
		}

		private void Clear(AxialCoords in_Coords)
		{
			foreach (Button button in m_Buttons)
			{
				// Destroy only takes effect at the end of the frame, so hiding the old buttons
				// first keeps them from showing beside the new ones during this frame.
				button.gameObject.SetActive(false);
				Destroy(button.gameObject);
			}
			m_Buttons.Clear();
			m_BuildBeeButton = null;
			m_Building = null;
			// Stored before GetWorldPosition, which reads m_Coords.
			m_Coords = in_Coords;
			transform.position = GetWorldPosition();
		}

		/// <summary>
		/// Premium items are offered only while the player owns some and their button is unlocked.
		/// </summary>
		private void AddPremiumItemButton(PremiumItemType in_Type, FeatureType in_Feature, UnityAction in_Action)
		{
			int amount = PersistenceManager.GetPremiumItemAmount(in_Type);
			if (amount > 0 && PersistenceManager.IsFeatureUnlocked(in_Feature))
			{
				// The label is the enum name and the stock count, so 3 wasps read BlackNinjaWasp
				// x3.
				AddButton(in_Type.ToString(), in_Type + " x" + amount, in_Action);
			}
		}

		private Button AddButton(string in_Name, string in_Label, UnityAction in_Action)
		{
			Button button = Instantiate(m_ButtonPrefab);
			// SetParent keeps the world scale, so the local scale is reset to one to take on the
			// menu's scale.
			button.transform.SetParent(transform);
			button.transform.localScale = Vector3.one;
			button.gameObject.name = in_Name;
			// Passing true also finds the label on an inactive child.
			button.GetComponentInChildren<Text>(true).text = in_Label;
			button.onClick.AddListener(in_Action);
			m_Buttons.Add(button);
			return button;
		}

		private Vector3 GetWorldPosition()
		{
			return Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(m_Coords);
		}

		private static string GetTitle(FriendlyUnitAttributeContainer in_Data)
		{
			// Without a title, the enum name is shown untranslated; otherwise the title is looked
			// up as a localization term.
			return string.IsNullOrEmpty(in_Data.title) ? in_Data.unitType.ToString() : LocalizationManager.GetTermTranslation(in_Data.title);
		}

		private static string FormatPrice(ResourcePackage in_Price)
		{
			// Each positive resource is listed as its amount and its type's enum name, separated
			// by spaces and in GetTypes order; for example, 50 and 20 of two types give both pairs
			// in a row. A null or all-zero package yields an empty string.
			string text = string.Empty;
			foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
			{
				if (in_Price != null && in_Price.GetResource(type) > 0.0f)
				{
					text += (text.Length > 0 ? " " : string.Empty) + in_Price.GetResource(type) + " " + type;
				}
			}
			return text;
		}
	}
}
