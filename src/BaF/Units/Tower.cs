using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.BaF.Game;
using DorneBex.BaF.Audio;
using DorneBex.Utils.ObjectPooling;
using DorneBex.Utils.PathFinding;
using DorneBex.Utils;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// A tower is active only while a worker bee is mounted and nectar suffices; losing either puts
	/// the AI into the sleep state.
	/// </summary>
	[RequireComponent(typeof(ResourceContainer))]
	public class Tower : Building
	{
		/// <summary>
		/// Static events fire for every tower, so a listener receives the tower that raised them
		/// rather than subscribing per instance.
		/// </summary>
		public delegate void DelegateTowerMounted(Tower in_Tower);
		public static event DelegateTowerMounted OnTowerMounted;
		public delegate void DelegateTowerDemounted(Tower in_Tower);
		public static event DelegateTowerDemounted OnTowerDemounted;
		public delegate void DelegateTowerDeactivated(Tower in_Tower);
		public static event DelegateTowerDeactivated OnTowerDeactivated;
		public delegate void DelegateTowerActivated(Tower in_Tower);
		public static event DelegateTowerActivated OnTowerActivated;

		public delegate void DelegateTurretRotationOverride();
		public event DelegateTurretRotationOverride OnTurretRotationOverride;

		[SerializeField]
		private GameObject m_WorkerBeeRenderer;
		[SerializeField]
		private float m_FlagStaffHeight = 1f;
		[SerializeField]
		private StatusIconController m_StatusIconPrefab;
		[SerializeField]
		private float m_StatusIconYPosition = 1f;
		[SerializeField]
		private float m_StatusIconDistance = 0.6f;
		[SerializeField]
		private RangeOfInfluenceVisController m_ROIVisPrefab;
		[SerializeField]
		private LevelFlagController m_FlagControllerPrefab;
		[SerializeField]
		private Transform m_FlagStaffAnchor;
		[SerializeField]
		private Transform m_Turret;

		private MobileUnit m_WorkerBee;
		private StatusIconController m_StatusIconInstance;
		private RangeOfInfluenceVisController m_ROIVisInstance;
		private LevelFlagController m_FlagControllerInstance;
		/// <summary>
		/// Starts true so a freshly spawned tower with a mounted bee activates without waiting for
		/// a nectar update.
		/// </summary>
		private bool m_HasEnoughNectar = true;

		protected override void OnEnabled() 
		{
			// The base call runs before the level-up subscription, so the unit data must already
			// exist on this object.
			base.OnEnabled();

			// Listen to level-ups.
			(m_UnitData as FriendlyUnitData).OnUnitLevelUp -= OnLevelUp; 
			(m_UnitData as FriendlyUnitData).OnUnitLevelUp += OnLevelUp;

			// See if there is already a status icon.
			if (m_StatusIconInstance == null)
			{
				// No. Spawn one and parent it to the tower.
				m_StatusIconInstance = ObjectPool.Spawn( m_StatusIconPrefab , transform );
				// Reset after spawning because a pooled icon may keep the local offset and
				// rotation of its previous owner.
				m_StatusIconInstance.transform.localPosition = Vector3.zero;
				m_StatusIconInstance.transform.rotation = Quaternion.identity;
				m_StatusIconInstance.Initialise( this , m_StatusIconYPosition , m_StatusIconDistance );
			}

			// See if our worker bee is mounted.
			if (!isMounted)
			{
				// No. We are sad ;_(
				if ( OnTowerDemounted != null )
				{
					// Fired on every enable, so listeners can receive a demount event for a tower
					// that was never mounted.
					OnTowerDemounted( this );
				}

				// Deactivate the tower.
				Deactivate();
			}
			else
			{
				// Yes. We're on a happy tower.
				if ( OnTowerMounted != null )
				{
					OnTowerMounted( this );
				}

				// Activate the tower.
				Activate();
			}
		}

		/// <summary>
		/// Returns the status icon to the pool so a re-enabled tower spawns a fresh one instead of
		/// holding two.
		/// </summary>
		protected override void OnDisabled()
		{
			base.OnDisabled();

			// See if we have an instance.
			if ( m_StatusIconInstance != null )
			{
				// Yes. Deactivate it.
				ObjectPool.Despawn(m_StatusIconInstance.gameObject);
				m_StatusIconInstance = null;
			}
		}

		/// <summary>
		/// Not started anywhere in this file; it despawns the icon one frame later than OnDisabled
		/// would.
		/// </summary>
		IEnumerator DeactivateStatusIcon() 
		{
			// See if we have an instance.
			if ( m_StatusIconInstance != null )
			{
				// Yes. Wait for frame end to
				// avoid position shift when de-
				// parenting.
				yield return new WaitForEndOfFrame();

				// Deactivate status icon.
				ObjectPool.Despawn(m_StatusIconInstance.gameObject);
				m_StatusIconInstance = null;
			}
		}

		protected override void OnStart()
		{
			base.OnStart();
		}

		protected override void OnDestroyed()
		{
			base.OnDestroyed();
		}

		/// <summary>
		/// Does nothing without an AI controller. The current task is stopped before the sleep
		/// command so the sleep state replaces it instead of stacking behind it.
		/// </summary>
		void Deactivate()
		{
			// See if we have an AIController.
			if ( m_AIController != null )
			{
				// Yes. Let it overwrite any task commands.
				m_AIController.StopCurrentTaskCommand();

				// By adding a sleep command.
				m_AIController.ExecuteTaskCommand(new SetStateTaskCommand<TowerSleepState>());

				// Also, inform that the tower is idle now.
				m_AIController.isIdle = true;

				// Play tower deactivate sound.
				AudioManager.PlaySound(SoundType.Game_TowerDeactivate, transform.position, false, 1f);

				// Scale down bee if we're not mounted.
				if (m_WorkerBee == null)
				{
					// Check if there is an animator available.
					if (m_AIController.animator.runtimeAnimatorController != null)
					{
						// Signal animator to trigger sleeping animation.
						m_AIController.animator.SetFloat("Scale" , 0);
					}
					else if ( m_WorkerBeeRenderer != null )
					{
						// Scale it down.
						m_WorkerBeeRenderer.transform.localScale = Vector3.zero;
					}
				}
			}
		}

		/// <summary>
		/// Requires both an AI controller and a mounted bee. Without nectar only the deactivated
		/// event fires and the sleep command stays in place, but the bee is still scaled up.
		/// </summary>
		void Activate()
		{
			// See if we have an AIController.
			if ( m_AIController != null && m_WorkerBee != null )
			{
				// See if we still have enough nectar.
				if (!m_HasEnoughNectar)
				{
					// No nectar. Deactivate.
					if ( OnTowerDeactivated != null )
					{
						// The sleep state from Deactivate is left running here; only
						// StopNectarShortage with enough nectar removes it.
						OnTowerDeactivated( this );
					}
				}
				else
				{
					// Yes. Activate and remove sleep command.
					m_AIController.StopCurrentTaskCommand();

					// Also, inform that the tower is not idle anymore.
					m_AIController.isIdle = false;

					// Play tower activate sound.
					AudioManager.PlaySound(SoundType.Game_TowerActivate, transform.position, false, 1f);
				}

				// Scale bee up.
				Animator animator = GetComponentInChildren<Animator>();

				// Check if there is an animator available.
				if (animator.runtimeAnimatorController != null)
				{
					// Signal animator to trigger spin up animation.
					animator.SetFloat("Scale" , 1);
				}
				else if (m_WorkerBeeRenderer != null)
				{
					// Scale it up.
					m_WorkerBeeRenderer.transform.localScale = Vector3.one;
				}
			}
		}

		/// <summary>
		/// Called from the hasEnoughNectar setter, so setting the flag to false again repeats the
		/// event, the sound and the sleep command.
		/// </summary>
		public void StartNectarShortage()
		{
			// Keep on sleep.
			if (OnTowerDeactivated != null)
			{
				OnTowerDeactivated(this);
			}
			Deactivate();
		}

		/// <summary>
		/// Activate checks m_HasEnoughNectar, so the flag must already be true before this is
		/// called directly.
		/// </summary>
		public void StopNectarShortage()
		{
			// Wake up; a tower without a bee stays asleep, so it tells no one.
			if (OnTowerActivated != null && isMounted)
			{
				OnTowerActivated(this);
			}
			Activate();
		}

		/// <summary>
		/// Without an AI controller a tower always counts as active; otherwise it is active while
		/// its AI is not idle: Activate clears the idle flag, Deactivate sets it.
		/// </summary>
		public bool isActive
		{
			get
			{
				// See if we have an AIController.
				if ( m_AIController != null )
				{
					// Return if the AI is not idle.
					return !m_AIController.isIdle;
				}

				return true;
			}
		}

		/// <summary>
		/// Unlike the base setter, this one also marks the hex as blocked by a building. The old
		/// hex is not unblocked here.
		/// </summary>
		public override AxialCoords coords
		{
			get
			{
				return m_Coords;
			}
			set
			{
				// Get level instance.
				Level levelInstance = Level.Instance();
				// Falls back to a scene search when the singleton has not been set up yet, for
				// example during level setup.
				if ( levelInstance == null )
				{
					levelInstance = GameObject.FindObjectOfType<Level>();
				}

				// Block node.
				m_Coords = value;
				levelInstance.GetHexGrid().AddBlockFlags(m_Coords, BlockFlags.BLOCKED_BY_BUILDING);

				// Update world position.
				transform.position = levelInstance.GetHexGrid().ConvertAxialCoordsToWorldCoords(m_Coords);
			}
		}
		public bool isMounted
		{
			get
			{
				return m_WorkerBee != null;
			}
		}

		public MobileUnit workerBee
		{
			get
			{
				return m_WorkerBee;
			}
		}

		public bool hasEnoughNectar
		{
			get
			{
				return m_HasEnoughNectar;
			}
			set
			{
				// Set new value.
				m_HasEnoughNectar = value;

				// Enable / disable nectar shortage.
				if (m_HasEnoughNectar)
				{
					StopNectarShortage();
				}
				else
				{
					StartNectarShortage();
				}
			}
		}

		public RangeOfInfluenceVisController rangeOfInfluenceVisController
		{
			get
			{
				return m_ROIVisInstance;
			}
		}

		public Transform turret
		{
			get
			{
				return m_Turret;
			}
		}

		/// <summary>
		/// Ignores a null bee and a second bee while one is mounted. The bee is hidden and moved
		/// onto the tower rather than destroyed.
		/// </summary>
		public void MountWorkerBee(MobileUnit in_WorkerBee)
		{
			// See if we don't have a bee mounted at all.
			if ( m_WorkerBee == null && in_WorkerBee != null )
			{
				// Mount worker bee.
				m_WorkerBee = in_WorkerBee;
				m_WorkerBee.transform.position = transform.position;
				m_WorkerBee.gameObject.SetActive(false);

				// Register mounted worker bee.
				Level.Instance().RegisterMountedBee(in_WorkerBee, this);

				// See if there some listeners for our cause.
				if ( OnTowerMounted != null )
				{
					OnTowerMounted( this );
				}

				// Activate the tower.
				Activate();
			}
		}

		/// <summary>
		/// A default AxialCoords means "no target", so the bee goes to the nearest free hex. This
		/// also means the default coordinate itself can never be chosen explicitly.
		/// </summary>
		public void DemountWorkerBee(AxialCoords in_TargetCoords = new AxialCoords(), bool in_Deactivate = true)
		{
			// See if we have a bee mounted.
			if ( m_WorkerBee != null )
			{
				// Determine new coordinates.
				AxialCoords t_TargetCoords = in_TargetCoords != new AxialCoords() ? in_TargetCoords : m_HexGrid.FindFreeHexTile(coords, false, 1).coords;

				// Demount worker bee.
				m_WorkerBee.transform.position = m_HexGrid.ConvertAxialCoordsToWorldCoords(t_TargetCoords);
				// Deregistered before the bee is re-enabled so its own enable logic does not see
				// it as still mounted.
				Level.Instance().DeregisterMountedBee(m_WorkerBee, this);
				m_WorkerBee.gameObject.SetActive(true);
				m_WorkerBee = null;

				// See if there some listeners for our cause.
				if ( OnTowerDemounted != null )
				{
					OnTowerDemounted( this );
				}

				// See if we should deactivate the tower.
				if ( in_Deactivate )
				{
					// Deactivate if needed.
					Deactivate();
				}
			}
		}

		protected override void OnSpawned()
		{
			// Errors are caught so a failure in one pooled tower does not break the spawn of the
			// pool caller.
			try
			{
				base.OnSpawned();

				// See if we're getting instantiated for our first time.
				if ( m_ROIVisPrefab != null && m_ROIVisInstance == null)
				{
					// Instantiate VFX for indicating range of influence.
					m_ROIVisInstance = Instantiate(m_ROIVisPrefab);
					m_ROIVisInstance.Initialise(m_UnitData as FriendlyUnitData);
				}

				// See if we're getting instantiated for our first time.
				if ( m_FlagControllerPrefab != null && m_FlagControllerInstance == null)
				{
					// Instantiate level flag.
					m_FlagControllerInstance = Instantiate(m_FlagControllerPrefab);
				}

				// See if there is a flag controller instance.
				if ( m_FlagControllerInstance != null )
				{
					// Initialize level flag.
					m_FlagControllerInstance.Initialise((m_UnitData as FriendlyUnitData) , m_FlagStaffAnchor , m_FlagStaffHeight);
				}

				// See if our worker bee is mounted.
				if (!isMounted)
				{
					// No. We are sad ;_(
					Deactivate();
				}
				else
				{
					// Yes. We're on a happy tower.
					Activate();
				}

				// Start turning turret towards path.
				StartCoroutine(TurnToPath());
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);	
			}
		}

		/// <summary>
		/// Searches rings of growing radius, from 1 up to 9, and stops at the first ring that holds
		/// a path tile. If none is found within that range the turret keeps its rotation.
		/// </summary>
		IEnumerator TurnToPath()
		{
			// Wait some time for the map to finish generating.
			yield return new WaitForEndOfFrame();

			// Find tower turret direction.
			HashSet<AxialCoords> t_Path = PathUtils.GetAllPathCoords();
			bool t_PathTileFound = false;
			int t_Radius = 1;
			AxialCoords t_Result = new AxialCoords();
			while (t_Radius < 10 && !t_PathTileFound)
			{
				List<AxialCoords> t_CoordRing = HexGridUtils.GetCoordRing(m_Coords,t_Radius);
				for (int i=0;i<t_CoordRing.Count;i++)
				{
					if (t_Path.Contains(t_CoordRing[i]))
					{
						// Only the first match in ring order is used, so several equally close
						// path tiles resolve to whichever comes first in the ring.
						t_Result = t_CoordRing[i];
						t_PathTileFound = true;
						break;
					}
				}
				t_Radius++;
			}

			// See if we found a path tile, and have a turret to turn.
			if (t_PathTileFound && m_Turret != null)
			{
				// Get path and own world position and find out in wich direction we need to turn.
				Vector3 t_PathWorldPosition = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(t_Result);
				Vector3 t_OwnWorldPosition = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(coords);
				Vector3 t_Direction = (t_PathWorldPosition - t_OwnWorldPosition).normalized;

				// Turn turret.
				m_Turret.rotation = Quaternion.LookRotation(t_Direction, Vector3.up);
			}
			yield return null;
		}

		protected override void OnDespawned()
		{
			try
			{
				base.OnDespawned();

				// See if we have an instance.
				if ( m_StatusIconInstance != null )
				{
					// Yes. Deactivate it.
					ObjectPool.Despawn(m_StatusIconInstance.gameObject);
					m_StatusIconInstance = null;
				}
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);	
			}
		}

		/// <summary>
		/// A level-up can change the range, so the proximity collider is resized.
		/// </summary>
		void OnLevelUp(FriendlyUnitData in_UnitData , int in_NewLevel)
		{
			try
			{

				UpdateProximityCollider();
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);				
			}
		}
	}
}
