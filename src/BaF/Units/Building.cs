using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// A unit that stays on its tile. The trigger SphereCollider on its root is its range: the
	/// range of influence times the range factor that radius-increase weapons apply. It is
	/// registered with the UnitManager while spawned.
	/// </summary>
	public class Building : Unit
	{
		public delegate void DelegateUpdateProximityCollider(float in_Radius);
		public event DelegateUpdateProximityCollider OnUpdateProximityCollider;

		private SphereCollider m_ProximityCollider;
		private float m_RangeFactor = 1.0f;

		protected override void OnAwake()
		{
			base.OnAwake();
			m_ProximityCollider = GetComponent<SphereCollider>();
		}

		protected override void OnSpawned()
		{
			base.OnSpawned();
			m_RangeFactor = 1.0f;
			UpdateProximityCollider();
			UnitManager.Instance().RegisterBuilding(this);
		}

		protected override void OnDespawned()
		{
			if (UnitManager.Instance() != null)
			{
				UnitManager.Instance().DeregisterBuilding(this);
			}
			base.OnDespawned();
		}

		/// <summary>
		/// Sizes the range collider from the unit data and tells listeners, such as the range ring.
		/// </summary>
		protected void UpdateProximityCollider()
		{
			FriendlyUnitData unitData = m_UnitData as FriendlyUnitData;
			if (m_ProximityCollider != null && unitData != null)
			{
				m_ProximityCollider.radius = unitData.rangeOfInfluence * m_RangeFactor;
			}
			if (OnUpdateProximityCollider != null)
			{
				OnUpdateProximityCollider(proximityRadius);
			}
		}

		public float proximityRadius
		{
			get { return m_ProximityCollider != null ? m_ProximityCollider.radius : 0.0f; }
		}

		/// <summary>
		/// Multiplies the range; radius-increase weapons multiply and divide it as towers enter and
		/// leave their radius, so several boosts combine.
		/// </summary>
		public float rangeFactor
		{
			get { return m_RangeFactor; }
			set
			{
				m_RangeFactor = value;
				UpdateProximityCollider();
			}
		}
	}
}
