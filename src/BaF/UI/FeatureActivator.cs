/*
 * Keeps one button in step with PersistenceManager for a single FeatureType. It controls the
 * button's interactable state, whether the object is shown, and a "new content" badge. OnEnable
 * subscribes to lock, unlock and new-content events and calls UpdateState. A click clears the
 * feature's new-content flag and hides the badge. The badge is created from a prefab under an
 * anchor the first time it is needed and only toggled after that.
 */
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	[RequireComponent( typeof( Button ) )]
	public class FeatureActivator : MonoBehaviour
	{
		[SerializeField] private FeatureType     m_FeatureType;
		[SerializeField] private Image           m_NewContentImagePrefab;
		[SerializeField] private RectTransform   m_NewContentImageAnchor;
		/// <summary>
		/// When set, a locked feature deactivates this object. OnDisable then unsubscribes, so it
		/// shows again only when something else re-enables it.
		/// </summary>
		[SerializeField] private bool            m_HideIfLocked;

		private Button	m_Button;
		private Image	m_NewContentImage;

		//----------------------------------------------------------------------

		private void OnEnable()
		{
			// Removing before adding keeps one subscription per event across repeated enables.
			PersistenceManager.OnFeatureLocked              -= HandleFeatureLocked;
			PersistenceManager.OnFeatureLocked              += HandleFeatureLocked;
			PersistenceManager.OnFeatureUnlocked            -= HandleFeatureUnlocked;
			PersistenceManager.OnFeatureUnlocked            += HandleFeatureUnlocked;

			PersistenceManager.OnNewFeatureContentAvailable	-= HandleNewFeatureContentAvailable;
			PersistenceManager.OnNewFeatureContentAvailable += HandleNewFeatureContentAvailable;

			m_Button = GetComponent<Button>();
			// Clears runtime listeners first, so re-enabling doesn't register OnClicked a second
			// time.
			m_Button.onClick.RemoveAllListeners();
			m_Button.onClick.AddListener( () => { OnClicked(); } );

			UpdateState();
		}

		//----------------------------------------------------------------------

		private void OnDisable()
		{
			PersistenceManager.OnFeatureLocked              -= HandleFeatureLocked;
			PersistenceManager.OnFeatureUnlocked            -= HandleFeatureUnlocked;
			PersistenceManager.OnNewFeatureContentAvailable -= HandleNewFeatureContentAvailable;
		}

		//----------------------------------------------------------------------

		private void UpdateState()
		{
			// The badge is hidden first, then shown again only if the feature is unlocked, has new
			// content and a prefab is set.
			m_Button.interactable = PersistenceManager.IsFeatureUnlocked( m_FeatureType );

			if( m_NewContentImage != null )
			{
				m_NewContentImage.gameObject.SetActive( false );
			}

			if( m_Button.interactable )
			{
				if( PersistenceManager.IsNewFeatureContentAvailable( m_FeatureType ) &&
					m_NewContentImagePrefab != null )
				{
					if( m_NewContentImage == null )
					{
						// The first time it is needed, the badge is created and kept for later
						// toggling.
						m_NewContentImage = UnityEngine.Object.Instantiate( m_NewContentImagePrefab );
						m_NewContentImage.transform.SetParent( m_NewContentImageAnchor );
						// Scale and position are reset after parenting, so the badge sits exactly
						// on the anchor.
						m_NewContentImage.transform.localScale = Vector3.one;
						m_NewContentImage.transform.localPosition = Vector3.zero;
					}
					else
					{
						m_NewContentImage.gameObject.SetActive( true );
					}
				}
			}
			else if( m_HideIfLocked )
			{
				gameObject.SetActive( false );
			}
		}

		//----------------------------------------------------------------------

		#region Notifications
		//----------------------------------------------------------------------

		public void OnClicked()
		{
			try
			{
				// Clears the persisted flag; if PersistenceManager raises
				// OnNewFeatureContentAvailable in response, HandleNewFeatureContentAvailable hides
				// the badge too.
				PersistenceManager.SetNewFeatureContentAvailable( m_FeatureType, false );

				if( m_NewContentImage != null )
				{
					m_NewContentImage.gameObject.SetActive( false );
				}
			}
			catch( System.Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		//----------------------------------------------------------------------

		private void HandleFeatureLocked( FeatureType in_FeatureType )
		{
			try
			{
				// Events for other features are ignored.
				if( in_FeatureType == m_FeatureType )
				{
					m_Button.interactable = false;
					if( m_HideIfLocked )
					{
						gameObject.SetActive( false );
					}
				}
			}
			catch( System.Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		//----------------------------------------------------------------------

		private void HandleFeatureUnlocked( FeatureType in_FeatureType )
		{
			try
			{
				if( in_FeatureType == m_FeatureType )
				{
					m_Button.interactable = true;
					// This runs only while subscribed, that is, while enabled, so it doesn't bring
					// back an object hidden by HandleFeatureLocked.
					gameObject.SetActive( true );

					if( m_NewContentImage != null )
					{
						// An existing badge shows again only while new content is available.
						m_NewContentImage.gameObject.SetActive( PersistenceManager.IsNewFeatureContentAvailable( m_FeatureType ) );
					}
				}
			}
			catch( System.Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}

		//----------------------------------------------------------------------

		private void HandleNewFeatureContentAvailable( FeatureType in_FeatureType, bool in_ContentAvailable )
		{
			try
			{
				// A badge is toggled only if one already exists; this handler never creates one,
				// which is left to UpdateState on the next enable.
				if( in_FeatureType == m_FeatureType &&
					m_NewContentImage != null )
				{
					m_NewContentImage.gameObject.SetActive( in_ContentAvailable );
				}
			}
			catch( System.Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}
		//----------------------------------------------------------------------
		#endregion
	}
}
