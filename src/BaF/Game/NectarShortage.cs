using UnityEngine;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// Watches the level's nectar against the towers' upkeep. Nectar that lasts less than
	/// m_LowNectarWarningTime seconds raises the low warning; no nectar left starves the towers
	/// (those with starvation enabled go to sleep) until nectar comes back.
	/// </summary>
	public class NectarShortage : MonoBehaviour
	{
		public delegate void DelegateNectarShortage();
		public static event DelegateNectarShortage OnLowNectarWarningStarted;
		public static event DelegateNectarShortage OnLowNectarWarningEnded;
		public static event DelegateNectarShortage OnStarvationStarted;
		public static event DelegateNectarShortage OnStarvationEnded;

		private static NectarShortage g_Instance = null;

		[SerializeField]
		private float m_LowNectarWarningTime = 10.0f;

		private bool m_LowNectar = false;
		private bool m_NoNectar = false;

		/// <summary>
		/// Found lazily, because the HUD may ask before this object's Awake.
		/// </summary>
		public static NectarShortage Instance()
		{
			if (g_Instance == null)
			{
				g_Instance = FindObjectOfType<NectarShortage>();
			}
			return g_Instance;
		}

		private void Awake()
		{
			g_Instance = this;
		}

		private void OnEnable()
		{
			UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
			UnitManager.OnBuildingRegistered += OnBuildingRegistered;
		}

		private void OnDisable()
		{
			UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
		}

		private void Update()
		{
			Level level = Level.Instance();
			if (level == null || !level.running)
			{
				return;
			}

			float nectar = level.GetResources().GetAvailableResources(FieldResource.ResourceType.Nectar);
			float costPerSecond = level.totalSustenanceCost.nectar;
			// Starvation starts when upkeep is due and the nectar is gone, and lasts until nectar
			// comes back, even if the sleeping towers no longer cost anything.
			bool noNectar = nectar <= 0.0f && (costPerSecond > 0.0f || m_NoNectar);
			bool lowNectar = noNectar || (costPerSecond > 0.0f && nectar < costPerSecond * m_LowNectarWarningTime);

			if (lowNectar != m_LowNectar)
			{
				m_LowNectar = lowNectar;
				if (m_LowNectar)
				{
					AudioManager.PlaySound(SoundType.UI_LowNectarWarning);
					if (OnLowNectarWarningStarted != null)
						OnLowNectarWarningStarted();
				}
				else if (OnLowNectarWarningEnded != null)
				{
					OnLowNectarWarningEnded();
				}
			}

			if (noNectar != m_NoNectar)
			{
				m_NoNectar = noNectar;
				foreach (Tower tower in FindObjectsOfType<Tower>())
				{
					UpdateTower(tower);
				}
				if (m_NoNectar)
				{
					if (OnStarvationStarted != null)
						OnStarvationStarted();
				}
				else if (OnStarvationEnded != null)
				{
					OnStarvationEnded();
				}
			}
		}

		/// <summary>
		/// The flag is only set when it differs, since setting it wakes or sends the tower to sleep.
		/// </summary>
		private void UpdateTower(Tower in_Tower)
		{
			FriendlyUnitData data = in_Tower.unitData as FriendlyUnitData;
			bool hasEnoughNectar = !m_NoNectar || (data != null && !data.isStarvationEnabled);
			if (in_Tower.hasEnoughNectar != hasEnoughNectar)
			{
				in_Tower.hasEnoughNectar = hasEnoughNectar;
			}
		}

		/// <summary>
		/// A tower built or taken from the pool during a shortage starts asleep, and one that went to
		/// the pool asleep wakes up again.
		/// </summary>
		private void OnBuildingRegistered(Building in_Building)
		{
			try
			{
				if (in_Building is Tower)
				{
					UpdateTower(in_Building as Tower);
				}
			}
			catch (System.Exception e)
			{
				DorneBex.Utils.ExceptionHandler.HandleException(e);
			}
		}

		public bool lowNectar
		{
			get { return m_LowNectar; }
		}

		public bool noNectar
		{
			get { return m_NoNectar; }
		}
	}
}
