/*
 * Refills a tile's resource container after it has been emptied, after a delay and over a time set
 * by a per-second rate, showing an effect while it works. Start subscribes to the container's
 * events and begins at once if the container is not full. Depletion starts regeneration, and full
 * resources stop it. Resource types whose harvest parameters mark them infinite are instead topped
 * back up to their initial amount on every change.
 */
using UnityEngine;
using System.Collections;
using DorneBex.Utils;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.Game
{
	[RequireComponent(typeof(ResourceContainer))]
	[RequireComponent(typeof(DorneBex.BaF.Hex.HexTile))]
    public class RegenerateResources : MonoBehaviour
    {
        [SerializeField]
        private float m_RegenerationRate;

		[SerializeField]
		private float m_RegenerationDelay = 1.0f;

		[SerializeField]
		private RegenerationEffectController m_EffectPrefab;
        private RegenerationEffectController m_EffectInstance;

		private bool m_IsRegenerating;
		private bool m_IsInfinite;
		private FieldResource.ResourceType m_ResourceType;
		private ResourceContainer m_ResourceContainer;

		private void Start()
		{
			m_ResourceContainer = GetComponent<ResourceContainer>();
			m_ResourceContainer.OnAllResourcesDepleted += OnAllResourcesDepleted;
			m_ResourceContainer.OnAllResourcesFull += OnAllResourcesFull;
			m_ResourceContainer.OnAvailableResourcesChanged += OnAvailableResourcesChanged;
			m_ResourceType = GetComponent<DorneBex.BaF.Hex.HexTile>().resourceType;
			// The None type never counts as infinite, so no harvest parameters are looked up for
			// it.
			m_IsInfinite = m_ResourceType != FieldResource.ResourceType.None 
				&& GameParams.globalParameters.GetHarvestParameters(m_ResourceType).isInfinite;

            if (m_ResourceContainer.GetAvailableResourceLevel() < 1.0f)
            {
                StartRegenerating();
            }
		}

        /// <summary>
        /// Unsubscribes so the container no longer calls into a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            m_ResourceContainer.OnAllResourcesDepleted -= OnAllResourcesDepleted;
            m_ResourceContainer.OnAllResourcesFull -= OnAllResourcesFull;
            m_ResourceContainer.OnAvailableResourcesChanged -= OnAvailableResourcesChanged;

            StopAllCoroutines();
        }

        void StartRegenerating()
        {
            if (m_EffectInstance == null && m_EffectPrefab != null)
            {
                m_EffectInstance = Instantiate(m_EffectPrefab);
                m_EffectInstance.transform.parent = transform;
                m_EffectInstance.transform.localPosition = Vector3.zero;
            }

			// The flag keeps a second coroutine from starting while one is running. The effect is
			// created at most once and sits at the tile's origin.
			if (!m_IsRegenerating)
			{
				StartCoroutine(Regenerate());
			}
        }

        void StopRegenerating()
        {
            StopAllCoroutines();
            m_IsRegenerating = false;
            if (m_EffectInstance != null)
            {
                Destroy(m_EffectInstance.gameObject);
                m_EffectInstance = null;
            }
        }

        IEnumerator Regenerate()
        {
            m_IsRegenerating = true;
            yield return new WaitForSeconds(m_RegenerationDelay);

            // Counts progress locally, and the container itself only changes at the end. For
            // example, a rate of 0.25 gives four one-second steps after m_RegenerationDelay, so a
            // 1 s delay plus 4 s makes 5 s.
            float resourceLevel = 0;
            do 
            {
                yield return new WaitForSeconds(1);
                resourceLevel += m_RegenerationRate;
            } 
            while (resourceLevel < 1.0f && m_IsRegenerating);

            // The container is set to full whether the count reached 1 or the flag was cleared
            // early.
            m_ResourceContainer.SetAvailableResourceLevel(1.0f); // in any case

            // StopAllCoroutines here also ends this coroutine, and the effect is destroyed.
            StopRegenerating();
        }

		private void OnAllResourcesDepleted(ResourceContainer in_ResourceContainer)
		{
			try
			{
                StartRegenerating();
			}
			catch (System.Exception exc)
			{
				ExceptionHandler.HandleException(exc);
			}
		}

		private void OnAllResourcesFull(ResourceContainer in_ResourceContainer)
		{
			try
			{
                m_IsRegenerating = false;
                StopRegenerating();
			}
			catch (System.Exception exc)
			{
				ExceptionHandler.HandleException(exc);
			}
		}

		private void OnAvailableResourcesChanged(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType, float in_NewValue)
		{
			try
			{
				if (!m_IsInfinite)
				{
					return;
				}

				// Any drop below full is undone at once by resetting this type's amount to its
				// configured initial amount.
				if (!m_ResourceContainer.AllResourcesFull())
                {
					m_ResourceContainer.SetAvailableResources(
						m_ResourceType, 
						GameParams.globalParameters.GetHarvestParameters(m_ResourceType).initialResourceAmount);
                }
			}
			catch(System.Exception exc)
			{
				ExceptionHandler.HandleException(exc);
			}
		}
	}
}
