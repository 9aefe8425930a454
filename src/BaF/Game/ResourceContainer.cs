using UnityEngine;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// Holds an amount and a capacity per resource type: the player's stock on the Level object,
	/// the stock of a field tile and the load a unit carries. Amounts stay between 0 and the
	/// capacity, and every change of an amount raises OnAvailableResourcesChanged.
	/// </summary>
	public class ResourceContainer : MonoBehaviour
	{
		public delegate void DelegateAvailableResourcesChanged(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType, float in_NewValue);
		public event DelegateAvailableResourcesChanged OnAvailableResourcesChanged;

		public delegate void DelegateAllResourcesFull(ResourceContainer in_ResourceContainer);
		public event DelegateAllResourcesFull OnAllResourcesFull;

		public delegate void DelegateAllResourcesDepleted(ResourceContainer in_ResourceContainer);
		public event DelegateAllResourcesDepleted OnAllResourcesDepleted;

		[SerializeField]
		private ResourcePackage m_AvailableResources = new ResourcePackage();
		[SerializeField]
		private ResourcePackage m_ResourceCapacities = new ResourcePackage();

		public float GetAvailableResources(FieldResource.ResourceType in_Type)
		{
			return m_AvailableResources.GetResource(in_Type);
		}

		public float GetResourceCapacity(FieldResource.ResourceType in_Type)
		{
			return m_ResourceCapacities.GetResource(in_Type);
		}

		/// <summary>
		/// A lower capacity cuts the amount held down to it.
		/// </summary>
		public void ChangeResourceCapacity(FieldResource.ResourceType in_Type, float in_Capacity)
		{
			m_ResourceCapacities.SetResource(in_Type, Mathf.Max(0.0f, in_Capacity));
			SetAvailableResources(in_Type, GetAvailableResources(in_Type));
		}

		public void SetResourceCapacity(FieldResource.ResourceType in_Type, float in_Capacity)
		{
			ChangeResourceCapacity(in_Type, in_Capacity);
		}

		public void SetAvailableResources(ResourcePackage in_Resources)
		{
			foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
			{
				SetAvailableResources(type, in_Resources.GetResource(type));
			}
		}

		/// <summary>
		/// The amount is clamped to 0..capacity. Events are raised only when the amount actually
		/// changes; Full and Depleted only when the container becomes full or empty.
		/// </summary>
		public void SetAvailableResources(FieldResource.ResourceType in_Type, float in_Amount)
		{
			float oldAmount = GetAvailableResources(in_Type);
			float newAmount = Mathf.Min(Mathf.Max(0.0f, in_Amount), GetResourceCapacity(in_Type));
			if (newAmount == oldAmount)
			{
				return;
			}

			bool wasFull = AllResourcesFull();
			bool wasEmpty = AllResourcesDepleted();
			m_AvailableResources.SetResource(in_Type, newAmount);

			if (OnAvailableResourcesChanged != null)
				OnAvailableResourcesChanged(this, in_Type, newAmount);
			if (!wasFull && AllResourcesFull() && OnAllResourcesFull != null)
				OnAllResourcesFull(this);
			if (!wasEmpty && AllResourcesDepleted() && OnAllResourcesDepleted != null)
				OnAllResourcesDepleted(this);
		}

		public void AddResources(FieldResource.ResourceType in_Type, float in_Amount)
		{
			SetAvailableResources(in_Type, GetAvailableResources(in_Type) + in_Amount);
		}

		public void RemoveResources(ResourcePackage in_Resources)
		{
			foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
			{
				RemoveResources(type, in_Resources.GetResource(type));
			}
		}

		/// <summary>
		/// Returns the amount actually removed, which is less than asked when the stock runs out.
		/// </summary>
		public float RemoveResources(FieldResource.ResourceType in_Type, float in_Amount)
		{
			float oldAmount = GetAvailableResources(in_Type);
			SetAvailableResources(in_Type, oldAmount - in_Amount);
			return oldAmount - GetAvailableResources(in_Type);
		}

		public bool HasEnoughResources(ResourcePackage in_Resources)
		{
			foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
			{
				if (GetAvailableResources(type) < in_Resources.GetResource(type))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Moves the source's amount of the type into this container, as much as the capacity takes;
		/// the rest stays in the source. Returns the new amount held here.
		/// </summary>
		public float TransferResources(ResourceContainer in_Source, FieldResource.ResourceType in_Type)
		{
			float space = GetResourceCapacity(in_Type) - GetAvailableResources(in_Type);
			float moved = Mathf.Min(in_Source.GetAvailableResources(in_Type), space);
			if (moved > 0.0f)
			{
				in_Source.RemoveResources(in_Type, moved);
				AddResources(in_Type, moved);
			}
			return GetAvailableResources(in_Type);
		}

		/// <summary>
		/// True when every type with a capacity is filled to it; a container without any capacity
		/// is never full.
		/// </summary>
		public bool AllResourcesFull()
		{
			bool hasCapacity = false;
			foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
			{
				float capacity = GetResourceCapacity(type);
				if (capacity > 0.0f)
				{
					hasCapacity = true;
					if (GetAvailableResources(type) < capacity)
					{
						return false;
					}
				}
			}
			return hasCapacity;
		}

		private bool AllResourcesDepleted()
		{
			foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
			{
				if (GetAvailableResources(type) > 0.0f)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The fill level from 0 to 1: the sum of the amounts over the sum of the capacities.
		/// </summary>
		public float GetAvailableResourceLevel()
		{
			float capacitySum = 0.0f;
			float availableSum = 0.0f;
			foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
			{
				capacitySum += GetResourceCapacity(type);
				availableSum += GetAvailableResources(type);
			}
			if (capacitySum > 0.0f)
			{
				return availableSum / capacitySum;
			}
			return 0.0f;
		}

		/// <summary>
		/// Fills every type to the same fraction of its capacity.
		/// </summary>
		public void SetAvailableResourceLevel(float in_Level)
		{
			foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
			{
				SetAvailableResources(type, GetResourceCapacity(type) * in_Level);
			}
		}
	}
}
