/*
 * Base firing state for towers, shared by derived tower states. OnEnter caches the weapon data,
 * builds a priority heap from the unit's priority settings, and subscribes to range, boost and
 * level-up events, plus touch-selection and turret-override events when the unit has them; OnExit
 * removes those handlers again. GetTarget prefers a manually selected enemy and otherwise asks the
 * heap for the best unit in attack radius. TurnToTarget only stores a smoothed rotation, which
 * LateUpdate writes to the turret after the frame's updates, and OnUpdate counts the attack timer
 * down faster while a boost is active.
 */
using System;
using System.Collections.Generic;

using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;

using UnityEngine;

namespace DorneBex.BaF.Units
{
	public class TowerBaseState : UnitAIFSMState
	{
		[SerializeField]
		protected Transform m_ProjectileSpawnPoint;

		[SerializeField]
		protected bool m_ContiniousShooting;

		[SerializeField]
		[Range(0f, 8f)]
		protected float m_RotationSmoothing = 5.0f;

		/// <summary>
		/// Counted down in OnUpdate only while it is zero or above, so it settles just below zero
		/// until something resets it.
		/// </summary>
		protected float m_AttackTimer;

		// Target to attack
		protected Unit m_CurrentTarget;

		// Target to attack when selected manually (input)
		protected Unit m_ManualTarget;

		/// <summary>
		/// 1 outside a boost; during one it holds the configured boost rate factor and scales how
		/// fast m_AttackTimer runs out.
		/// </summary>
		protected float m_BoostFactor = 1.0f;
		protected float m_FireRate;
		protected WeaponAttributeContainer m_WeaponData;
		protected FriendlyUnitAttributeContainer m_UnitAttributes;
		protected PriorityHeap m_TargetingPriorityHeap;
		/// <summary>
		/// Written by TurnToTarget and HandleTurretRotationOverride, and applied to the turret by
		/// LateUpdate.
		/// </summary>
		protected Quaternion m_TurretRotation;
		protected Transform m_Turret;

		private void LateUpdate()
		{
			if (m_IsActive && m_Turret != null)
			{
				m_Turret.rotation = m_TurretRotation;
			}
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_WeaponData = (m_AIController.unitData as FriendlyUnitData).weaponData;
			m_UnitAttributes = m_AIController.unitData.attributeContainer as FriendlyUnitAttributeContainer;
			m_TargetingPriorityHeap = new PriorityHeap((m_AIController.unitData as FriendlyUnitData).prioritySettings, transform.position);

			// A boost that started before this state was entered has already raised its event, so
			// it is applied here directly.
			if (Level.Instance().IsBoosted())
			{
				OnBoostStart();
			}

			// Each handler is removed before it is added, so entering the state again leaves one
			// subscription rather than two.
			m_AIController.unit.OnUnitEnterRange -= new Unit.DelegateUnitEnterRange(OnUnitEnterRange);
			m_AIController.unit.OnUnitEnterRange += new Unit.DelegateUnitEnterRange(OnUnitEnterRange);

			m_AIController.unit.OnUnitExitRange -= new Unit.DelegateUnitExitRange(OnUnitExitRange);
			m_AIController.unit.OnUnitExitRange += new Unit.DelegateUnitExitRange(OnUnitExitRange);

			Level.OnBoostStarted -= new Level.DelegateBoostStarted(OnBoostStart);
			Level.OnBoostStarted += new Level.DelegateBoostStarted(OnBoostStart);

			Level.OnBoostEnded -= new Level.DelegateBoostEnded(OnBoostEnd);
			Level.OnBoostEnded += new Level.DelegateBoostEnded(OnBoostEnd);

			(m_AIController.unitData as FriendlyUnitData).OnUnitLevelUp -= new FriendlyUnitData.DelegateUnitLevelUp(OnLevelUp);
			(m_AIController.unitData as FriendlyUnitData).OnUnitLevelUp += new FriendlyUnitData.DelegateUnitLevelUp(OnLevelUp);

			m_AIController.unit.OnUnitExitRange -= new Unit.DelegateUnitExitRange(OnUnitExitRange);
			m_AIController.unit.OnUnitExitRange += new Unit.DelegateUnitExitRange(OnUnitExitRange);

			TowerTouchControl towerControl = m_AIController.unit.GetComponent<TowerTouchControl>();

			if (towerControl != null)
			{
				towerControl.OnEnemyTargetSelected -= new TowerTouchControl.DelegateEnemyTargetSelected(OnManualTargetSelected);
				towerControl.OnEnemyTargetSelected += new TowerTouchControl.DelegateEnemyTargetSelected(OnManualTargetSelected);

				towerControl.OnEnemyTargetDeselected -= new TowerTouchControl.DelegateEnemyTargetDeselected(OnManualTargetDeselected);
				towerControl.OnEnemyTargetDeselected += new TowerTouchControl.DelegateEnemyTargetDeselected(OnManualTargetDeselected);
			}

			Tower tower = m_AIController.unit as Tower;
			if (tower != null)
			{
				m_Turret = tower.turret;
				if (m_Turret != null)
				{
					// Starting from the turret's current rotation keeps LateUpdate from writing
					// the field's default value before TurnToTarget has run.
					m_TurretRotation = m_Turret.rotation;
				}

				tower.OnTurretRotationOverride -= this.HandleTurretRotationOverride;
				tower.OnTurretRotationOverride += this.HandleTurretRotationOverride;
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (m_AttackTimer >= 0)
			{
				// The boost factor speeds the countdown: with a factor of 2, a timer of 0.5 runs
				// out after 0.25 seconds.
				m_AttackTimer -= Time.deltaTime * m_BoostFactor;
			}
		}

		public override void OnExit()
		{
			base.OnExit();
			// The static level events are removed unconditionally; the unit-bound ones only while
			// the controller and unit still exist.
			Level.OnBoostStarted -= new Level.DelegateBoostStarted(OnBoostStart);
			Level.OnBoostEnded -= new Level.DelegateBoostEnded(OnBoostEnd);

			if(m_AIController != null && m_AIController.unit != null)
			{
				m_AIController.unit.OnUnitEnterRange -= new Unit.DelegateUnitEnterRange(OnUnitEnterRange);
				m_AIController.unit.OnUnitExitRange -= new Unit.DelegateUnitExitRange(OnUnitExitRange);
				(m_AIController.unitData as FriendlyUnitData).OnUnitLevelUp -= new FriendlyUnitData.DelegateUnitLevelUp(OnLevelUp);

				TowerTouchControl towerControl = m_AIController.unit.GetComponent<TowerTouchControl>();
				if (towerControl != null)
				{
					towerControl.OnEnemyTargetSelected -= new TowerTouchControl.DelegateEnemyTargetSelected(OnManualTargetSelected);
					towerControl.OnEnemyTargetDeselected -= new TowerTouchControl.DelegateEnemyTargetDeselected(OnManualTargetDeselected);
				}

				Tower tower = m_AIController.unit as Tower;
				if (tower != null)
				{
					tower.OnTurretRotationOverride -= this.HandleTurretRotationOverride;
				}
			}
		}

		protected virtual void Attack(Unit in_Unit)
		{
			Weapon bullet = UnitManager.Instance().CreateWeapon(m_WeaponData.weaponType);

			bullet.transform.position = m_ProjectileSpawnPoint.position;

			// The random offset lies inside a sphere of radius spawnPositionDeviation; the aim
			// direction below is still measured from the spawn point itself, not from the offset
			// position.
			if (m_WeaponData.spawnPositionDeviation != 0)
			{
				bullet.transform.position += UnityEngine.Random.insideUnitSphere * m_WeaponData.spawnPositionDeviation;
			}

			Vector3 direction;

			if (in_Unit != null)
			{
				// Any target that is not an EnemyMobileUnit is treated as an EnemyBuilding for its
				// aim point.
				if (in_Unit as EnemyMobileUnit != null)
				{
					direction = ((in_Unit as EnemyMobileUnit).weaponTarget - m_ProjectileSpawnPoint.position).normalized;
				}
				else
				{
					direction = ((in_Unit as EnemyBuilding).weaponTarget - m_ProjectileSpawnPoint.position).normalized;
				}
			}
			else
			{
				// Without a target the shot goes straight along the spawn point's forward axis.
				direction = m_ProjectileSpawnPoint.forward;
			}

			bullet.Initialise(m_AIController.unitData as FriendlyUnitData, direction, in_Unit);
		}

		protected virtual void InitialiseAttack()
		{
			// With no animator the shot is fired at once.
			if (m_AIController.animator == null)
			{
				Attack(m_CurrentTarget);
				return;
			}

			if (m_ContiniousShooting)
			{
				Attack(m_CurrentTarget);
				m_AIController.animator.SetTrigger("Shoot");
			}
			else
			{
				// Here the shot waits for the animation event, which OnAnimatorReceiveEvent turns
				// into one Attack call.
				m_AIController.animator.SetTrigger("Shoot");

				m_AIController.animator.GetComponent<AnimationEventReceiver>().OnAnimationEventReceived -= new AnimationEventReceiver.DelegateAnimationEventReceived(OnAnimatorReceiveEvent);
				m_AIController.animator.GetComponent<AnimationEventReceiver>().OnAnimationEventReceived += new AnimationEventReceiver.DelegateAnimationEventReceived(OnAnimatorReceiveEvent);
			}
		}

		/// <summary>
		/// A manual target always wins, even when it is outside the attack radius; the range and
		/// destroyed handlers clear it.
		/// </summary>
		protected virtual Unit GetTarget()
		{
			if (m_ManualTarget != null)
			{
				return m_ManualTarget;
			}
			else
			{
				return m_TargetingPriorityHeap.GetHighestUnitInList(m_AIController.unit.GetUnitsInAttackRadius());
			}
		}

		protected virtual float TurnToTarget(Unit in_Target)
		{
			return this.TurnToTarget(in_Target.transform.position);
		}

		protected virtual float TurnToTarget(Vector3 in_Position)
		{
			Vector3 targetPos = in_Position;
			Vector3 shooterPos = m_AIController.unit.transform.position;

			Vector3 dir = (targetPos - shooterPos).normalized;
			// Flattening both points to y = 0 limits the turret to turning about the vertical
			// axis.
			targetPos.y = 0;
			shooterPos.y = 0;
			Vector3 dirProjected = (targetPos - shooterPos).normalized;

			Quaternion turretRotation = Quaternion.LookRotation(dirProjected, Vector3.up);

			if (m_Turret != null)
			{
				// Each frame closes a fraction of the gap: smoothing 5 at 0.02 seconds per frame
				// moves one tenth of the way.
				m_TurretRotation = Quaternion.Lerp(m_Turret.rotation, turretRotation, m_RotationSmoothing * Time.deltaTime);
			}

			// Without a turret nothing turns, so there is no angle left.
			return m_Turret != null ? Quaternion.Angle(m_Turret.rotation, turretRotation) : 0.0f;
		}

		/// <summary>
		/// Setting a target through this property also subscribes to its destroyed event, so a
		/// destroyed target is cleared.
		/// </summary>
		public Unit manualTarget
		{
			get
			{
				return m_ManualTarget;
			}
			set
			{
				m_ManualTarget = value;
				if (m_ManualTarget != null)
				{
					m_ManualTarget.OnUnitDestroyed -= new Unit.DelegateUnitDestroyed(OnManualTargetDestroyed);
					m_ManualTarget.OnUnitDestroyed += new Unit.DelegateUnitDestroyed(OnManualTargetDestroyed);
				}
			}
		}

		/// <summary>
		/// Takes over whatever rotation the tower now has, so the next LateUpdate writes that
		/// rotation back instead of an older stored one.
		/// </summary>
		private void HandleTurretRotationOverride()
		{
			Tower tower = m_AIController.unit as Tower;
			if (tower != null)
			{
				m_Turret = tower.turret;
				if (m_Turret != null)
				{
					m_TurretRotation = m_Turret.rotation;
				}
			}
		}

		protected void OnManualTargetSelected(EnemyMobileUnit in_Target)
		{
			try
			{
				// Assigns the field directly, so unlike the manualTarget property no destroyed
				// handler is added here; OnUnitExitRange and OnUnitDestroyed clear it instead.
				m_ManualTarget = in_Target;
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}

		protected void OnManualTargetDeselected()
		{
			try
			{
				m_ManualTarget = null;
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}

		protected void OnManualTargetDestroyed(Unit in_Unit)
		{
			try
			{
				m_ManualTarget = null;
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}

		protected virtual void OnBoostStart()
		{
			try
			{
				// The factor is set before the animator is touched, so it stays in effect even if
				// the animator access throws.
				m_BoostFactor = GameParams.globalParameters.waterParameters.boostRateFactor;

				m_AIController.animator.speed = 3.0f;
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}

		protected virtual void OnBoostEnd()
		{
			try
			{
				m_BoostFactor = 1.0f;

				m_AIController.animator.speed = 1.0f;
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}

		protected virtual void OnUnitEnterRange(MobileUnit in_Unit)
		{
			try
			{
				// Each entering unit gets one destroyed handler, which OnUnitExitRange or
				// OnUnitDestroyed removes.
				in_Unit.OnUnitDestroyed += new Unit.DelegateUnitDestroyed(OnUnitDestroyed);
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}

		protected virtual void OnUnitExitRange(MobileUnit in_Unit)
		{
			try
			{
				in_Unit.OnUnitDestroyed -= new Unit.DelegateUnitDestroyed(OnUnitDestroyed);

				if (m_ManualTarget != null && in_Unit == m_ManualTarget)
				{
					m_ManualTarget = null;
				}
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}

		protected void OnUnitDestroyed(Unit in_Unit)
		{
			try
			{
				// Only the destroyed unit itself clears the manual target; another enemy in range
				// leaves the selection.
				in_Unit.OnUnitDestroyed -= new Unit.DelegateUnitDestroyed(OnUnitDestroyed);
				// Dropping the unit here keeps the heap from holding a destroyed unit.
				m_TargetingPriorityHeap.Remove(in_Unit);
				if (in_Unit == m_ManualTarget)
				{
					m_ManualTarget = null;
				}
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}

		/// <summary>
		/// Empty hook that derived states can override.
		/// </summary>
		protected virtual void OnLevelUp(FriendlyUnitData in_UnitData, int in_NewLevel)
		{
			try
			{
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}

		protected virtual void OnAnimatorReceiveEvent(string in_Value)
		{
			try
			{
				// Assumes we have set target before shoot
				if (m_CurrentTarget == null)
				{
					// Returning here leaves the handler subscribed, so a later animation event can
					// still fire the shot.
					return;
				}

				// Unsubscribing after the shot means each Shoot trigger produces one Attack call.
				Attack(m_CurrentTarget);

				m_AIController.animator.GetComponent<AnimationEventReceiver>().OnAnimationEventReceived -= new AnimationEventReceiver.DelegateAnimationEventReceived(this.OnAnimatorReceiveEvent);
			}
			catch (System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}
	}
}
