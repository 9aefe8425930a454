/*
 * Opens and closes the level's hex menu when the level reports a building or tile selection, and
 * spawns health bars from the pool under its own transform. Each selection must first pass the
 * running script sequence's interaction check. If it passes, any open menu is closed, which
 * deselects its object and raises the closed event. The menu is then set up for the building or
 * tile, shown, and the opened event raised. Instance returns the object that last ran Awake, and
 * is null before that.
 */
using System;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// The level's world UI: health bars, and the hex menu opened by tapping a building or a free
	/// desert tile.
	/// </summary>
	public class GUIManager : MonoBehaviour
	{
		public delegate void DelegateHexMenuOpened(HexMenu in_HexMenu);
		public static event DelegateHexMenuOpened OnHexMenuOpened;

		public delegate void DelegateHexMenuClosed();
		public static event DelegateHexMenuClosed OnHexMenuClosed;

		[SerializeField]
		private HexMenu m_HexMenu;

		private HexMenuContextObject m_SelectedObject;

		private static GUIManager g_Instance = null;

		public static GUIManager Instance()
		{
			return g_Instance;
		}

		private void Awake()
		{
			g_Instance = this;
			// The menu starts hidden because CloseHexMenu uses its active state to tell whether a
			// menu is open.
			m_HexMenu.gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			if (g_Instance == this)
			{
				g_Instance = null;
			}
		}

		private void OnEnable()
		{
			// Removing each handler before adding it keeps it from being subscribed twice.
			Level.OnBuildingSelected -= HandleBuildingSelected;
			Level.OnBuildingSelected += HandleBuildingSelected;
			Level.OnTileSelected -= HandleTileSelected;
			Level.OnTileSelected += HandleTileSelected;
		}

		private void OnDisable()
		{
			Level.OnBuildingSelected -= HandleBuildingSelected;
			Level.OnTileSelected -= HandleTileSelected;
		}

		public HealthBarController CreateHealthBar(Unit in_Unit, HealthBarController in_Prefab)
		{
			HealthBarController healthBar = ObjectPool.Spawn(in_Prefab, transform);
			healthBar.Initialise(in_Unit);
			return healthBar;
		}

		public void CloseHexMenu()
		{
			// Returning early when the menu is hidden means the closed event is raised only for a
			// menu that was open.
			if (!m_HexMenu.gameObject.activeSelf)
			{
				return;
			}

			m_HexMenu.gameObject.SetActive(false);

			if (m_SelectedObject != null)
			{
				m_SelectedObject.Deselect();
				m_SelectedObject = null;
			}

			if (OnHexMenuClosed != null)
			{
				OnHexMenuClosed();
			}
		}

		private void OpenHexMenu()
		{
			m_HexMenu.gameObject.SetActive(true);

			if (OnHexMenuOpened != null)
			{
				OnHexMenuOpened(m_HexMenu);
			}
		}

		/// <summary>
		/// The hive opens the bee menu, a tower its upgrade menu; other buildings have none.
		/// </summary>
		private void HandleBuildingSelected(Building in_Building)
		{
			try
			{
				HexMenuContextObject contextObject = in_Building.GetComponent<HexMenuContextObject>();
				// Any building that is not a hive gets the tower interaction here; the check below
				// rejects buildings that are neither.
				InteractionType interaction = (in_Building is BeeHive) ? InteractionType.OpenHiveHexmenu : InteractionType.OpenTowerHexmenu;

				// Because || stops at the first true term, the script sequence is asked only after
				// the type and enabled checks pass.
				if ((!(in_Building is BeeHive) && !(in_Building is Tower)) || (contextObject != null && !contextObject.isEnabled) ||
					!ScriptSequenceManager.ValidateInteraction(interaction, new InteractionData()))
				{
					return;
				}

				// Closing first deselects the previous object before the new one is stored.
				CloseHexMenu();
				m_HexMenu.InitialiseForBuilding(in_Building);
				OpenHexMenu();

				m_SelectedObject = contextObject;
				if (m_SelectedObject != null)
				{
					m_SelectedObject.Select();
				}
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// Towers are built on free desert tiles off the enemies' path; a tap on any other tile closes the menu.
		/// </summary>
		private void HandleTileSelected(HexTile in_Tile, AxialCoords in_TileCoords)
		{
			try
			{
				// Every tap closes the open menu, even one that goes on to open a build menu.
				CloseHexMenu();

				HexGrid hexGrid = Level.Instance().GetHexGrid();
				int blockFlags = BlockFlags.BLOCKED_BY_BUILDING | BlockFlags.BLOCKED_BY_HIVE | BlockFlags.BLOCKED_BY_FACILITY | BlockFlags.BLOCKED_BY_PATH;
				// The script sequence is asked only for a desert tile that no building, hive,
				// facility or path blocks.
				if (in_Tile.hexTileType == HexTile.TileType.Desert && !hexGrid.IsTileBlocked(in_TileCoords, blockFlags) &&
					ScriptSequenceManager.ValidateInteraction(InteractionType.OpenBuildHexmenu, new InteractionData()))
				{
					m_HexMenu.InitialiseForTile(in_TileCoords);
					OpenHexMenu();
				}
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}
	}
}
