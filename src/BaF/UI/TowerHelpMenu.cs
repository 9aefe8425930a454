/*
 * Fills a tower's help page from its unit database entry: translated name, description and icon,
 * then one row per attribute, one enemy button per best target and one line per specialty. Each
 * entry is parented to its container at a fixed offset. Each Initialise call adds entries and
 * removes none.
 */
using System;
using DorneBex.BaF.Config;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// The help page of one tower, opened from a TowerHelpButton: its name, description and icon, a
	/// stats row per attribute, the enemies it is best against and its specialties. Nothing is shown
	/// if the unit database has no entry.
	/// </summary>
	public class TowerHelpMenu : MenuBaseComponent
	{
		[SerializeField]
		private Text m_NameLabel;

		[SerializeField]
		private Text m_Description;

		[SerializeField]
		private Image m_Icon;

		[SerializeField]
		private RectTransform m_StatsContainer;

		[SerializeField]
		private RectTransform m_SpecialtyContainer;

		[SerializeField]
		private RectTransform m_EnemyButtonContainer;

		[SerializeField]
		private RectTransform m_SpecialtyEntryPrefab;

		[SerializeField]
		private StatsEntryController m_StatsEntryPrefab;

		[SerializeField]
		private EnemyHelpButton m_EnemyButtonPrefab;

		public void Initialise(UnitManager.UnitType in_UnitType)
		{
			FriendlyUnitAttributeContainer towerData = GameParams.unitDB.GetFriendlyUnitData(in_UnitType);
			// Without data or metadata, the page keeps its prefab contents.
			if (towerData == null || towerData.metaData == null)
			{
				return;
			}

			m_NameLabel.text = LocalizationManager.GetTermTranslation(towerData.title, false);
			m_Description.text = LocalizationManager.GetTermTranslation(towerData.metaData.description, false);
			m_Icon.sprite = towerData.icon;

			// Rows stacked 70 units apart, as on the enemy page.
			for (int i = 0; i < towerData.metaData.attributes.Length; ++i)
			{
				// Row i sits 70 * i units below the first, so the third row (i = 2) is at y =
				// -140.
				StatsEntryController row = Instantiate<StatsEntryController>(m_StatsEntryPrefab);
				Place(row.transform, m_StatsContainer, new Vector3(0.0f, -70.0f * i, 0.0f));
				row.Initialise(towerData.metaData.attributes[i]);
			}

			for (int i = 0; i < towerData.metaData.bestTargets.Length; ++i)
			{
				EnemyHelpButton enemyButton = Instantiate<EnemyHelpButton>(m_EnemyButtonPrefab);
				// Enemy buttons run left to right, 120 units apart; the second is at x = 120.
				Place(enemyButton.transform, m_EnemyButtonContainer, new Vector3(120.0f * i, 0.0f, 0.0f));
				enemyButton.Initialise(towerData.metaData.bestTargets[i]);
			}

			for (int i = 0; i < towerData.metaData.specialties.Length; ++i)
			{
				RectTransform specialty = Instantiate<RectTransform>(m_SpecialtyEntryPrefab);
				// Specialties stack 60 units apart. Each text is the translation of
				// Tower/Specialty/ followed by the specialty value.
				Place(specialty, m_SpecialtyContainer, new Vector3(0.0f, -60.0f * i, 0.0f));
				specialty.GetComponentInChildren<Text>().text = LocalizationManager.GetTermTranslation("Tower/Specialty/" + towerData.metaData.specialties[i], false);
			}
			// The specialty block is hidden when the tower has none.
			m_SpecialtyContainer.gameObject.SetActive(towerData.metaData.specialties.Length > 0);
		}

		public void OnBackPressed()
		{
			GetComponent<Animator>().SetTrigger("Close");
		}

		public void OnCloseAnimationFinished()
		{
			try
			{
				MenuManager.Instance().GoBack();
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private static void Place(Transform in_Entry, Transform in_Container, Vector3 in_Position)
		{
			in_Entry.SetParent(in_Container);
			// SetParent keeps the world scale, so the scale is reset to one before the local
			// offset is applied.
			in_Entry.localScale = Vector3.one;
			in_Entry.localPosition = in_Position;
		}
	}
}
