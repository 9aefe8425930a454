using System.Collections.Generic;
using DorneBex.BaF.Config;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// Widens the range of the other towers within its radius by the RadiusIncreaseFactor
	/// attribute, and takes the boost back when a tower leaves the radius or the weapon goes.
	/// Towers built later are boosted once a bee mounts them (they are in place then).
	/// </summary>
	public class IncreaseRadiusWeapon : SupportWeapon
	{
		private List<Building> m_BoostedTowers = new List<Building>();

		public void InitRadiusIncrease()
		{
			UpdateTowerInRange();
		}

		/// <summary>
		/// Boosts the towers that came into the radius and unboosts those that left it. Towers no
		/// longer registered (sold or upgraded) are just forgotten: they start unboosted when
		/// spawned again.
		/// </summary>
		public void UpdateTowerInRange()
		{
			float factor = GetFactor();
			List<Building> buildings;
			UnitManager.Instance().GetRegisteredBuildings(out buildings);
			m_BoostedTowers.RemoveAll(tower => !buildings.Contains(tower));

			foreach (Building building in buildings)
			{
				if (!(building is Tower) || (m_Owner != null && building.gameObject == m_Owner.gameObject))
				{
					continue;
				}
				bool inRange = Vector3.Distance(building.transform.position, transform.position) <= radius;
				bool boosted = m_BoostedTowers.Contains(building);
				if (inRange && !boosted)
				{
					building.rangeFactor *= factor;
					m_BoostedTowers.Add(building);
				}
				else if (!inRange && boosted)
				{
					building.rangeFactor /= factor;
					m_BoostedTowers.Remove(building);
				}
			}
		}

		private void OnEnable()
		{
			Tower.OnTowerMounted -= OnTowerMounted;
			Tower.OnTowerMounted += OnTowerMounted;
		}

		private void OnDisable()
		{
			Tower.OnTowerMounted -= OnTowerMounted;
			float factor = GetFactor();
			foreach (Building tower in m_BoostedTowers)
			{
				if (tower != null)
				{
					tower.rangeFactor /= factor;
				}
			}
			m_BoostedTowers.Clear();
		}

		private void OnTowerMounted(Tower in_Tower)
		{
			try
			{
				if (m_WeaponData != null)
				{
					UpdateTowerInRange();
				}
			}
			catch (System.Exception e)
			{
				DorneBex.Utils.ExceptionHandler.HandleException(e);
			}
		}

		private float GetFactor()
		{
			CustomAttribute attribute = m_WeaponData != null ? m_WeaponData.GetCustomAttribute(CustomAttribute.AttributeType.RadiusIncreaseFactor) : null;
			return attribute != null && attribute.floatValue > 0.0f ? attribute.floatValue : 1.0f;
		}
	}
}
