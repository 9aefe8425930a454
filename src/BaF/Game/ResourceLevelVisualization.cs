/*
 * Swaps a tile's mesh to show how full its resource container is. Start subscribes to container
 * changes and draws once if the level is initialised. Each change recomputes the fill fraction
 * over all resource types and maps it to one of four meshes. Only when the mesh actually changes
 * is it assigned and the mesh baker asked to rebake the object's renderers.
 */
using UnityEngine;
using System;
using DorneBex.Utils;
using DorneBex.Utils.MeshBaking;

namespace DorneBex.BaF.Game
{
	[RequireComponent(typeof(ResourceContainer))]
	public class ResourceLevelVisualization : MonoBehaviour
	{
		[SerializeField]
		private Mesh[] m_ResourceLevelMeshes;

		[SerializeField]
		private MeshFilter m_MeshFilter;


		private ResourceContainer m_ResourceContainer;

		private void Start()
		{
			if(m_ResourceContainer == null)
			{
				m_ResourceContainer = GetComponent<ResourceContainer>();
			}

			m_ResourceContainer.OnAvailableResourcesChanged += OnAvailableResourcesChanged;
			if(Level.Instance().IsInitialised())
			{
				UpdateMesh(true);
			}
		}

		private Mesh GetMesh(float in_ResourceLevel)
		{
			// Index 0 covers empty and any value outside 0 to 1; for example, 0.5 picks 2 and
			// exactly 0.333 picks 1. A non-empty array needs at least four meshes.
			int index = 0;

			if(in_ResourceLevel > 0.0f && in_ResourceLevel <= 0.333f)
			{
				index = 1;
			}
			else if(in_ResourceLevel > 0.333f && in_ResourceLevel <= 0.666f)
			{
				index = 2;
			}
			else if(in_ResourceLevel > 0.666f && in_ResourceLevel <= 1.0f)
			{
				index = 3;
			}

			return m_ResourceLevelMeshes[index];
		}

		private float GetResourceLevel()
		{
			if(m_ResourceContainer == null)
			{
				m_ResourceContainer = GetComponent<ResourceContainer>();
			}
			
			// The fraction of total capacity across all types; for example, capacities of 10 and
			// 10 with 5 and 0 available give 0.25. A total capacity of zero yields 0.
			float capacitySum = 0.0f;
            float availableSum = 0.0f;
            FieldResource.ResourceType[] resourceTypes = FieldResource.GetTypes();
            
            foreach (FieldResource.ResourceType type in resourceTypes)
            {
                capacitySum += m_ResourceContainer.GetResourceCapacity(type);
                availableSum += m_ResourceContainer.GetAvailableResources(type);
            }

            if (capacitySum > 0)
            {
                return availableSum / capacitySum;
            }

            return 0;
        }

		public void UpdateMesh(bool in_Bake)
		{
			if(m_MeshFilter == null)
			{
				m_MeshFilter = GetComponentInChildren<MeshFilter>();
			}

			if(m_ResourceContainer == null)
			{
				m_ResourceContainer = GetComponent<ResourceContainer>();
			}

			if(m_ResourceLevelMeshes.Length > 0)
			{
				float resourceLevel = GetResourceLevel();
				Mesh newMesh = GetMesh(resourceLevel);
				// The shared mesh is read, as reading MeshFilter.mesh would make an instance copy
				// (named with " Instance" appended) that is never destroyed.
				if(m_MeshFilter.sharedMesh.name.Contains(newMesh.name) == false)
				{
					m_MeshFilter.mesh = newMesh;
					if(in_Bake)
					{
						MeshBakerManager.Instance.UpdateMeshBaker(
							GetComponent<BakedObject>().GetAllRenderers(),
							LayerMask.NameToLayer("Ground"),
							"Environment");
					}
				}
			}
		}

		private void OnAvailableResourcesChanged(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType, float in_NewValue)
		{
			try
			{
				UpdateMesh(true);
			}
			catch(Exception exc)
			{
				ExceptionHandler.HandleException(exc);
			}
		}
	}
}
