using System.Collections.Generic;
using DorneBex.BaF.Config;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// Data of an enemy unit from its database entry: health and armour (armour takes damage
	/// first), the honey it steals at the hive, its honeydew drop, a watch tower's damage mark,
	/// cloaking and the debuffs weapons put on it.
	/// </summary>
	public class EnemyUnitData : UnitData
	{
		public delegate void DelegateArmorChanged(float in_NewValue);
		public event DelegateArmorChanged OnArmorChanged;

		[SerializeField]
		private float m_Armor;
		[SerializeField]
		private float m_MaxArmor;
		[SerializeField]
		private float m_HealRate;
		[SerializeField]
		private int m_StolenHoneyAmount = 1;

		private float m_DamageFactor = 1.0f;
		private bool m_IsCurrentlyCloaked;
		private List<DebuffEffect> m_ActiveDebuffEffects = new List<DebuffEffect>();

		/// <summary>
		/// Resets everything a pooled enemy may carry over from its last life.
		/// </summary>
		protected override void Initialise(CustomAttributeContainer in_UnitData)
		{
			base.Initialise(in_UnitData);

			m_DamageFactor = 1.0f;
			m_IsCurrentlyCloaked = false;
			m_ActiveDebuffEffects.Clear();

			EnemyUnitAttributeContainer enemyData = in_UnitData as EnemyUnitAttributeContainer;
			if (enemyData != null)
			{
				m_CurrentHealthPoints = m_MaxHealthPoints = enemyData.health;
				m_MaxArmor = enemyData.armor;
				m_HealRate = enemyData.healRate;
				m_StolenHoneyAmount = enemyData.stolenHoneyAmount;

				MobileUnit mobileUnit = m_Unit as MobileUnit;
				if (mobileUnit != null && mobileUnit.movementController != null)
				{
					mobileUnit.movementController.maxSpeed = enemyData.movementSpeed;
					mobileUnit.movementController.minSpeed = enemyData.minMovementSpeed;
					mobileUnit.SlowDown(1.0f);
				}
			}
			SetArmor(m_MaxArmor);
		}

		/// <summary>
		/// Damage (a negative amount) is multiplied by the damage factor and taken by the armour
		/// first; only the rest reaches the health.
		/// </summary>
		public override void ChangeHealthPoints(float in_Amount)
		{
			if (in_Amount < 0.0f)
			{
				in_Amount *= m_DamageFactor;
				float absorbed = Mathf.Min(m_Armor, -in_Amount);
				SetArmor(m_Armor - absorbed);
				in_Amount += absorbed;
			}
			base.ChangeHealthPoints(in_Amount);
		}

		/// <summary>
		/// An effect of a type the enemy already has replaces it, so hits refresh rather than stack.
		/// </summary>
		public void AddDebuffEffect(DebuffEffect in_Effect)
		{
			RemoveDebuffEffect(in_Effect.effectType);
			m_ActiveDebuffEffects.Add(in_Effect);
			if (in_Effect.effectType == DebuffEffect.EffectType.SlowDown && m_Unit is MobileUnit)
			{
				(m_Unit as MobileUnit).SlowDown(in_Effect.value);
			}
		}

		/// <summary>
		/// Runs the debuffs and the healing for one frame; called by the enemy's update.
		/// </summary>
		public void UpdateEffects(float in_DeltaTime)
		{
			if (m_HealRate > 0.0f && healthPoints > 0.0f)
			{
				healthPoints += m_HealRate * in_DeltaTime;
			}

			for (int i = m_ActiveDebuffEffects.Count - 1; i >= 0; i--)
			{
				DebuffEffect effect = m_ActiveDebuffEffects[i];
				if (effect.effectType == DebuffEffect.EffectType.OverTimeArmorReduction)
				{
					SetArmor(m_Armor - effect.value * in_DeltaTime);
				}
				else if (effect.effectType == DebuffEffect.EffectType.OverTimeHealthReduction)
				{
					healthPoints -= effect.value * in_DeltaTime;
				}

				effect.duration -= in_DeltaTime;
				if (effect.duration <= 0.0f)
				{
					RemoveDebuffEffect(effect.effectType);
				}
			}
		}

		private void RemoveDebuffEffect(DebuffEffect.EffectType in_EffectType)
		{
			int index = m_ActiveDebuffEffects.FindIndex(effect => effect.effectType == in_EffectType);
			if (index >= 0)
			{
				m_ActiveDebuffEffects.RemoveAt(index);
				if (in_EffectType == DebuffEffect.EffectType.SlowDown && m_Unit is MobileUnit)
				{
					(m_Unit as MobileUnit).SlowDown(1.0f);
				}
			}
		}

		private void SetArmor(float in_Armor)
		{
			m_Armor = Mathf.Max(0.0f, in_Armor);
			if (OnArmorChanged != null)
			{
				OnArmorChanged(m_Armor);
			}
		}

		public float armor
		{
			get { return m_Armor; }
		}

		public float maxArmor
		{
			get { return m_MaxArmor; }
		}

		/// <summary>
		/// Above 1 while a watch tower marks the enemy.
		/// </summary>
		public float damageFactor
		{
			get { return m_DamageFactor; }
			set { m_DamageFactor = value; }
		}

		public bool isCurrentlyCloaked
		{
			get { return m_IsCurrentlyCloaked; }
			set { m_IsCurrentlyCloaked = value; }
		}

		public List<DebuffEffect> activeDebuffEffects
		{
			get { return m_ActiveDebuffEffects; }
		}

		public int stolenHoneyAmount
		{
			get { return m_StolenHoneyAmount; }
		}
	}
}
