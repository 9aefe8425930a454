/*
 * Holds a unit's side, health and attack values, and on enable loads its attribute container from
 * the unit database, choosing the friendly or enemy table by this component's runtime class and
 * the unit type of the Unit on the same object. Health changes go through a clamping setter that
 * raises OnHealthPointsChanged only when the stored value actually changes.
 */
using System.Collections.Generic;
using DorneBex.BaF.Config;
using UnityEngine;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Units
{
	public class UnitData : MonoBehaviour 
	{
		public delegate void DelegateHealthPointsChanged(float in_NewValue);
		public event DelegateHealthPointsChanged OnHealthPointsChanged;

		[SerializeField]
		protected bool m_IsFriendly;
		[SerializeField]
		protected float m_CurrentHealthPoints;
		[SerializeField]
		protected float m_MaxHealthPoints;
		[SerializeField]
		protected float m_AttackInterval;
		[SerializeField]
		protected float m_AttackDamage;

		protected Unit m_Unit;
		protected ResourceContainer m_ResourceContainer;
		protected CustomAttributeContainer m_AttributeContainer;

		void OnEnable()
		{
			OnEnabled();
		}

		void OnDisable()
		{
			OnDisabled();
		}

		protected virtual void OnEnabled()
		{
			m_ResourceContainer = GetComponent<ResourceContainer>();
			m_Unit = GetComponent<Unit>();

			// Needs a Unit component on this GameObject, because its serialized unit type picks
			// the database entry.
			UnitManager.UnitType t_Type = m_Unit.unitType;
			if (this is FriendlyUnitData)
			{
				Initialise(GameParams.unitDB.GetFriendlyUnitData(t_Type));
			}
			else
			{
				Initialise(GameParams.unitDB.GetEnemyUnitData(t_Type));
			}
		}

		protected virtual void OnDisabled()
		{
		}

		protected virtual void Initialise(CustomAttributeContainer in_UnitData)
		{
			m_AttributeContainer = in_UnitData;
		}

		public virtual void ChangeHealthPoints(float in_Amount)
		{
			// Clamps to the range 0 to max before assigning: with current 30, max 100 and an
			// amount of -50, the result is 0 and the event fires, while a further -50 leaves 0 and
			// fires nothing.
			healthPoints = Mathf.Min(Mathf.Max(m_CurrentHealthPoints + in_Amount, 0) , m_MaxHealthPoints);
		}

		public ResourceContainer resources
		{
			get
			{
				return m_ResourceContainer;
			}
		}

		public UnitManager.UnitType unitType
		{
			get
			{
				return m_Unit.unitType;
			}
		}

		public bool isFriendly
		{
			get
			{
				return m_IsFriendly;
			}
		}

		public List<CustomAttribute> customAttributes
		{
			get
			{
				return m_AttributeContainer.customAttributes;
			}
		}

		public CustomAttributeContainer attributeContainer
		{
			get
			{
				return m_AttributeContainer;
			}
		}

		public float maxHealthPoints
		{
			get
			{
				return m_MaxHealthPoints;
			}
		}

		public float healthPoints
		{
			get
			{
				return m_CurrentHealthPoints;
			}
			set
			{
				// Clamps the value.
				value = Mathf.Max(0, Mathf.Min(value, m_MaxHealthPoints));

				// Only real changes notify listeners, so repeated writes of zero health raise the
				// event once.
				if (m_CurrentHealthPoints != value)
				{
					m_CurrentHealthPoints = value;

					if (OnHealthPointsChanged != null)
					{
						OnHealthPointsChanged(m_CurrentHealthPoints);
					}
				}
			}
		}
	}
}
