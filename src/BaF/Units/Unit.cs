using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.Utils.ObjectPooling;
using System;
using System.Collections.Generic;
using DorneBex.Utils;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// Base for all units. Other units in range are kept both in a set, for fast lookup, and in a
	/// list, for callers; both must change together.
	/// </summary>
	[RequireComponent(typeof(ResourceContainer))]
	[RequireComponent(typeof(UnitData))]
	public class Unit : MonoBehaviour 
	{
		public delegate void DelegateUnitDestroyed (Unit in_Unit);
		public event DelegateUnitDestroyed OnUnitDestroyed;
		public delegate void DelegateUnitExitRange (MobileUnit in_Unit);
		public event DelegateUnitExitRange OnUnitExitRange;
		public delegate void DelegateUnitEnterRange(MobileUnit in_Unit);
		public event DelegateUnitEnterRange OnUnitEnterRange;
		public delegate void DelegateUnitUpgrade(Unit in_Unit , Unit in_NewUnit);
		public event DelegateUnitUpgrade OnUnitUpgrade;
		public delegate void DelegateUnitSold(Unit in_Unit);
		public event DelegateUnitSold OnUnitSold;

		[SerializeField]
		protected UnitManager.UnitType m_UnitType;
		[SerializeField]
		protected Transform m_DeathEffectPrefab;
		[SerializeField]
		protected HealthBarController m_HealthBarPrefab;

		[SerializeField]
		protected Transform m_HealthBarAnchor;

		protected UnitData m_UnitData;
		protected IUnitAIController m_AIController;

		protected HealthBarController m_HealthBar;

		HashSet<Unit> m_UnitsInRange;
		protected Level m_Level;
		protected HexGrid m_HexGrid;
		protected Transform m_RendererRoot;
		protected AxialCoords m_Coords = new AxialCoords();
		protected Vector3 m_PreviousPosition = Vector3.zero;

		List<Unit> m_UnitsInRangeList = new List<Unit>();

		void Awake()
		{			
			m_AIController = GetComponentInChildren<UnitAIController>();
			m_UnitData = GetComponent<UnitData>();
			m_UnitsInRange = new HashSet<Unit>();

			// Find renderer root in hierarchy.
			m_RendererRoot = transform.FindChild("Renderer");
			if (m_RendererRoot == null)
			{
				Debug.LogError("Renderer root not found: " + gameObject.name);
			}

			OnAwake();
		}

		void Start()
		{
			OnStart();
		}

		void OnEnable()
		{
			// Reset units in range collider, and drop the subscriptions that went with it.
			foreach (Unit unit in m_UnitsInRangeList)
			{
				unit.OnUnitDestroyed -= OnOtherUnitDestroyed;
			}
			m_UnitsInRange.Clear();
			m_UnitsInRangeList.Clear();

			// Get level instance.
			m_Level = Level.Instance();
			if (m_Level != null)
			{
				m_HexGrid = m_Level.GetHexGrid();
			}

			// See if we have a valid healthbar to instantiate.
			if (m_HealthBarPrefab != null && GUIManager.Instance() != null)
			{
				// Create healthbar.
				m_HealthBar = GUIManager.Instance().CreateHealthBar(this , m_HealthBarPrefab);
				m_HealthBar.anchor = m_HealthBarAnchor;
			}

			OnEnabled();
			m_UnitData.OnHealthPointsChanged -= OnHealthPointsChanged;
			m_UnitData.OnHealthPointsChanged += OnHealthPointsChanged;
			// Removing before adding keeps exactly one subscription across repeated enables.
			GetComponent<PooledObject>().OnSpawned -= OnSpawned;
			GetComponent<PooledObject>().OnSpawned += OnSpawned;
			GetComponent<PooledObject>().OnDespawned -= OnDespawned;
			GetComponent<PooledObject>().OnDespawned += OnDespawned;
		}

		void OnDisable()
		{
			m_UnitData.OnHealthPointsChanged -= OnHealthPointsChanged;

			// See if we have instantiated a healthbar.
			if (m_HealthBar != null)
			{
				// Destroy healthbar.
				ObjectPool.Despawn(m_HealthBar.gameObject);
			}

			// Move unit away from scene.
			transform.position = new Vector3(0,-10,0);

			OnDisabled();
		}

		void OnDestroy()
		{
			OnDestroyed();
		}

		void OnTriggerEnter(Collider in_Collider)
		{
			// Handle unit in range.
			Unit t_UnitScript = in_Collider.gameObject.GetComponent<Unit>();
			// Duplicates are ignored, and only opposing-side units are tracked, as decided by
			// IsUnitRelevant.
			if (t_UnitScript != null && !m_UnitsInRange.Contains(t_UnitScript) && IsUnitRelevant(t_UnitScript))
			{
				m_UnitsInRange.Add(t_UnitScript);
				m_UnitsInRangeList.Add(t_UnitScript);
				// Subscribing lets a destroyed unit remove itself from this range, because
				// despawning may raise no exit trigger.
				t_UnitScript.OnUnitDestroyed -= OnOtherUnitDestroyed;
				t_UnitScript.OnUnitDestroyed += OnOtherUnitDestroyed;

				// See if this unit entered our range.
				if (OnUnitEnterRange != null && t_UnitScript is MobileUnit)
				{
					OnUnitEnterRange((MobileUnit)t_UnitScript);
				}

				// Let views override this method.
				UnitEnteredRange(t_UnitScript);
			}
		}

		void OnTriggerExit(Collider in_Collider)
		{
			// Handle unit out of range.	
			Unit t_UnitScript = in_Collider.gameObject.GetComponent<Unit>();
			if (t_UnitScript != null && m_UnitsInRange.Contains(t_UnitScript))
			{
				// See if this unit exited our range.
				if (OnUnitExitRange != null && t_UnitScript is MobileUnit)
				{
					// Fired before removal, so listeners still find the unit in range.
					OnUnitExitRange((MobileUnit)t_UnitScript);
				}

				m_UnitsInRange.Remove(t_UnitScript);
				m_UnitsInRangeList.Remove(t_UnitScript);
				t_UnitScript.OnUnitDestroyed -= OnOtherUnitDestroyed;

				// Let views override this method.
				UnitExitedRange(t_UnitScript);
			}
		}

		/// <summary>
		/// Triggers the update.
		/// </summary>
		public void TriggerUpdate()
		{
			OnUpdate();
		}

		public void TakeDamage(float in_Damage)
		{
			// Friendly units never take damage here; only enemy data is changed.
			if (!m_UnitData.isFriendly)
			{
				(m_UnitData as EnemyUnitData).ChangeHealthPoints( -in_Damage );
			}
		}

		protected virtual void OnEnabled()
		{

		}

		protected virtual void OnDisabled()
		{
		}

		protected virtual void OnUpdate()
		{
			// Check if this unit updated its position and updated the hex grid according. Also, update coordinates.
			if (m_PreviousPosition != transform.position)
			{
				if (m_HexGrid != null)
				{
					m_HexGrid.ConvertWorldCoordsToAxialCoords(transform.position, ref m_Coords);
				}
				m_PreviousPosition = transform.position;
			}
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnAwake()
		{
		}

		protected virtual void OnDestroyed()
		{
		}

		/// <summary>
		/// Units are relevant only when they are on the other side, such as friendly against enemy.
		/// </summary>
		protected virtual bool IsUnitRelevant(Unit in_Unit)
		{
			// Don't let any units that are friendly fire at any units that are not friendly.
			return in_Unit.unitData.isFriendly != m_UnitData.isFriendly;
		}

		protected virtual void UnitEnteredRange(Unit in_Unit)
		{
		}

		protected virtual void UnitExitedRange(Unit in_Unit)
		{
		}

		/// <summary>
		/// Returns the live list, not a copy; callers must not change it while triggers can fire.
		/// </summary>
		public List<Unit> GetUnitsInAttackRadius()
		{
			return m_UnitsInRangeList;
		}

		public UnitManager.UnitType unitType
		{
			get
			{
				return m_UnitType;
			}
		}

		public IUnitAIController AIController
		{
			get
			{
				return m_AIController;
			}
		}

		public UnitData unitData
		{
			get
			{
				return m_UnitData;
			}
		}
		public virtual AxialCoords coords
		{
			get
			{
				return m_Coords;
			}
			set
			{
				// Get level instance.
				Level levelInstance = Level.Instance();
				if ( levelInstance == null )
				{
					levelInstance = GameObject.FindObjectOfType<Level>();
				}

				m_Coords = value;

				// Update world position.
				transform.position = levelInstance.GetHexGrid().ConvertAxialCoordsToWorldCoords(m_Coords);
			}
		}

		/// <summary>
		/// Sets the coords.
		/// </summary>
		/// <param name="in_Coords">In_ coords.</param>
		/// <param name="in_HexGrid">In_ hex grid.</param>
		public void SetCoords(AxialCoords in_Coords , HexGrid in_HexGrid)
		{
			// Just use default coordinates function.
			coords = in_Coords;
		}

		/// <summary>
		/// Destroy this instance.
		/// </summary>
		public virtual void Destroy()
		{
			// Listeners run before despawning, while the unit is still enabled.
			if (OnUnitDestroyed != null)
			{
				OnUnitDestroyed(this);
			}

			ObjectPool.Despawn(gameObject);	
		}

		protected virtual void OnSpawned()
		{

		}

		protected virtual void OnDespawned()
		{

		}

		void OnHealthPointsChanged(float in_NewValue)
		{
			try
			{
				// Unsubscribed first so a further health change during despawn cannot kill the
				// unit twice.
				if (in_NewValue <= 0)
				{
					// Unregister for update from data.
					m_UnitData.OnHealthPointsChanged -= OnHealthPointsChanged;

					// Spawn death effect.
					Transform t_DeathEffect = ObjectPool.Spawn(m_DeathEffectPrefab.gameObject , null , Vector3.zero , Quaternion.identity).transform;
					t_DeathEffect.position = transform.position;

					// Kill unit.
					Destroy();
				}
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);	
			}
		}

		void OnOtherUnitDestroyed(Unit in_Unit)
		{
			try
			{
				// Remove null reference from our unit collider if the unit was destroyed.
				in_Unit.OnUnitDestroyed -= OnOtherUnitDestroyed;
				if (m_UnitsInRange.Contains(in_Unit))
				{
					m_UnitsInRange.Remove(in_Unit);
					m_UnitsInRangeList.Remove(in_Unit);
				}
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);	
			}
		}

		/// <summary>
		/// Informs the upgrade.
		/// </summary>
		public void InformUpgrade(Unit in_NewUnit)
		{
			// This is an upgrade.
			// Tell everyone we got upgraded.
			if (OnUnitUpgrade != null)
			{
				OnUnitUpgrade(this , in_NewUnit);
			}
		}

		public void InformSell()
		{
			// This unit is being sold.
			if (OnUnitSold != null)
			{
				OnUnitSold(this);
			}
		}
	}
}
