using System;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.SFX;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// A worker bee's order from TouchControlBase: fly into a free tower, fly to a caged bee and
	/// free it, or fly to a tile. A tile with a resource is then harvested until the order ends:
	/// each load (the harvest yield of the tile's initial amount, taken in harvestTime seconds) is
	/// carried to the hive, and the bee flies back for the next. An empty tile is waited on.
	/// </summary>
	public class WorkerTaskCommand : UnitAIController.TaskCommand
	{
		private enum Phase
		{
			ToTarget,
			Harvesting,
			ToHive,
			Done
		}

		private TouchControlBase.TargetType m_TargetType;
		private Component m_Target;
		private AxialCoords m_TileCoords;
		private UnitAIController m_AIController;
		private IUnitMovementController m_MovementController;
		private Phase m_Phase = Phase.Done;
		private float m_Timer;
		private bool m_IsHarvestRegistered;
		private HexTile.TileType m_HarvestedTileType;

		/// <summary>
		/// in_Target is the Tower, the caged WorkerBee or the HexTile (kept by its coordinates,
		/// since tiles are replaced when they change).
		/// </summary>
		public WorkerTaskCommand(TouchControlBase.TargetType in_TargetType, Component in_Target)
		{
			m_TargetType = in_TargetType;
			m_Target = in_Target;
			if (in_Target is HexTile)
			{
				m_TileCoords = (in_Target as HexTile).coords;
			}
		}

		public override void Execute(UnitAIController in_AIController)
		{
			m_AIController = in_AIController;
			m_MovementController = in_AIController.movementController;
			m_MovementController.OnArrivedAtTarget += OnArrivedAtTarget;
			FlyTo(targetPosition, Phase.ToTarget);
		}

		/// <summary>
		/// The bee stops where it is; safe to call more than once.
		/// </summary>
		public override void StopTask()
		{
			if (m_MovementController != null)
			{
				m_MovementController.OnArrivedAtTarget -= OnArrivedAtTarget;
				if (m_Phase == Phase.ToTarget || m_Phase == Phase.ToHive)
				{
					m_MovementController.targetPosition = m_AIController.unit.transform.position;
				}
				m_MovementController = null;
			}
			if (m_IsHarvestRegistered && Level.Instance() != null)
			{
				Level.Instance().DeregisterHarvest(m_HarvestedTileType, m_AIController.unit);
			}
			m_IsHarvestRegistered = false;
			m_Phase = Phase.Done;
		}

		public override void Update()
		{
			if (m_Phase != Phase.Harvesting)
			{
				return;
			}
			m_Timer -= Time.deltaTime;
			if (m_Timer > 0.0f)
			{
				return;
			}

			HexTile tile = Level.Instance().GetHexGrid().GetHexTile(m_TileCoords);
			HarvestParameters harvestParameters = GetHarvestParameters(tile);
			if (harvestParameters == null)
			{
				StopTask();
				return;
			}
			if (CollectLoad(tile, harvestParameters))
			{
				FlyTo(BeeHive.Instance().transform.position, Phase.ToHive);
			}
			else
			{
				m_Timer = harvestParameters.harvestTime;
			}
		}

		private void OnArrivedAtTarget()
		{
			try
			{
				if (m_Phase == Phase.ToHive)
				{
					DeliverLoad();
					FlyTo(targetPosition, Phase.ToTarget);
				}
				else if (m_Phase == Phase.ToTarget)
				{
					ArriveAtTarget();
				}
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void ArriveAtTarget()
		{
			m_Phase = Phase.Done;
			SetAnimatorTrigger("Idle");
			if (m_TargetType == TouchControlBase.TargetType.Tower)
			{
				Tower tower = m_Target as Tower;
				if (tower != null && tower.gameObject.activeSelf && !tower.isMounted)
				{
					tower.MountWorkerBee(m_AIController.unit as MobileUnit);
				}
			}
			else if (m_TargetType == TouchControlBase.TargetType.Cage)
			{
				WorkerBee cagedBee = m_Target as WorkerBee;
				if (cagedBee != null)
				{
					cagedBee.ReleaseFromCage();
				}
			}
			else
			{
				HexTile tile = Level.Instance().GetHexGrid().GetHexTile(m_TileCoords);
				HarvestParameters harvestParameters = GetHarvestParameters(tile);
				if (harvestParameters != null)
				{
					StartHarvest(tile, harvestParameters);
				}
			}
		}

		private void StartHarvest(HexTile in_Tile, HarvestParameters in_HarvestParameters)
		{
			m_Phase = Phase.Harvesting;
			m_Timer = in_HarvestParameters.harvestTime;
			if (!m_IsHarvestRegistered)
			{
				m_IsHarvestRegistered = true;
				m_HarvestedTileType = in_Tile.hexTileType;
				Level.Instance().RegisterHarvest(m_HarvestedTileType, m_AIController.unit);
			}

			SetAnimatorTrigger("Collect");
			HexTileResourceSFX tileEffect = in_Tile.GetComponent<HexTileResourceSFX>();
			if (tileEffect != null)
			{
				tileEffect.HexTileSFXPlay();
			}
			SoundType harvestSound;
			if (Enum.TryParse("Game_Harvest" + in_Tile.resourceType, out harvestSound))
			{
				AudioManager.PlaySound(harvestSound, in_Tile.transform.position);
			}
		}

		/// <summary>
		/// Takes one load from the tile into the bee (an infinite resource is not used up); false
		/// when the tile had nothing.
		/// </summary>
		private bool CollectLoad(HexTile in_Tile, HarvestParameters in_HarvestParameters)
		{
			FieldResource.ResourceType resourceType = in_Tile.resourceType;
			ResourceContainer load = m_AIController.unitData.resources;
			float amount = in_HarvestParameters.resourceYieldPerHarvest * in_HarvestParameters.initialResourceAmount;
			load.ChangeResourceCapacity(resourceType, amount);
			if (in_HarvestParameters.isInfinite)
			{
				load.AddResources(resourceType, amount);
			}
			else
			{
				load.TransferResources(in_Tile.resources, resourceType);
			}

			if (load.GetAvailableResources(resourceType) <= 0.0f)
			{
				return false;
			}
			WorkerBeeSkinManager.BeeWorkerSkin.SkinTypes skin;
			if (Enum.TryParse(resourceType.ToString(), out skin))
			{
				ChangeSkin(skin);
			}
			return true;
		}

		private void DeliverLoad()
		{
			Level.Instance().TransferHarvestedResources(m_AIController.unitData.resources);
			WorkerBee workerBee = m_AIController.unit as WorkerBee;
			if (workerBee != null)
			{
				workerBee.OnHiveArrived();
			}
			ChangeSkin(WorkerBeeSkinManager.BeeWorkerSkin.SkinTypes.None);
		}

		private void FlyTo(Vector3 in_Position, Phase in_Phase)
		{
			m_Phase = in_Phase;
			m_MovementController.targetPosition = in_Position;
			SetAnimatorTrigger("Fly");
		}

		/// <summary>
		/// The parameters of the tile's resource; null when the tile is gone or holds none.
		/// </summary>
		private static HarvestParameters GetHarvestParameters(HexTile in_Tile)
		{
			if (in_Tile == null || in_Tile.resourceType == FieldResource.ResourceType.None)
			{
				return null;
			}
			return GameParams.globalParameters.GetHarvestParameters(in_Tile.resourceType);
		}

		private void ChangeSkin(WorkerBeeSkinManager.BeeWorkerSkin.SkinTypes in_Skin)
		{
			WorkerBeeSkinManager skinManager = m_AIController.unit.GetComponent<WorkerBeeSkinManager>();
			if (skinManager != null)
			{
				skinManager.ChangeSkin(in_Skin);
			}
		}

		private void SetAnimatorTrigger(string in_Trigger)
		{
			if (m_AIController.animator != null)
			{
				m_AIController.animator.SetTrigger(in_Trigger);
			}
		}

		private Vector3 targetPosition
		{
			get
			{
				if (m_TargetType == TouchControlBase.TargetType.Hextile)
				{
					return Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(m_TileCoords);
				}
				return m_Target.transform.position;
			}
		}
	}
}
