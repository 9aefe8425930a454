/*
 * Fills an enemy help page for one unit type from the unit database. It sets the localized name
 * and description, icon and preview image. It then adds a column of stat entries, a row of buttons
 * for the towers listed as best defense, and a column of localized specialty labels. Each
 * Initialise call instantiates new children into the containers. Back plays the Close animation,
 * and the animation's end returns through MenuManager.GoBack.
 */
using System;
using DorneBex.BaF.Config;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class EnemyHelpMenu : MenuBaseComponent
	{
		[SerializeField]
		private Text m_NameLabel;
		
		[SerializeField]
		private Text m_Description;
		
		[SerializeField]
		private Image m_PreviewImage;
		
		[SerializeField]
		private Image m_Icon;
		
		[SerializeField]
		private RectTransform m_StatsContainer;
		
		[SerializeField]
		private RectTransform m_SpecialtyContainer;
		
		[SerializeField]
		private RectTransform m_EnemyButtonContainer;
		
		[SerializeField]
		private RectTransform m_SpecialtyEntryPrefab;
		
		[SerializeField]
		private StatsEntryController m_StatsEntryPrefab;
		
		[SerializeField]
		private TowerHelpButton m_TowerButtonPrefab;
		
		
		public override void OnEnter()
		{
			base.OnEnter();	
		}
		
		
		public override void OnExit()
		{
			base.OnExit();
		}
		
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		
		
		/// <summary>
		/// If the database has no data for the type, nothing is changed and the page keeps whatever
		/// the prefab shows.
		/// </summary>
		public void Initialise( UnitManager.UnitType in_UnitType )
		{
			EnemyUnitAttributeContainer enemyAttribContainer = GameParams.unitDB.GetEnemyUnitData( in_UnitType );
			
			if( enemyAttribContainer != null )
			{
				m_NameLabel.text = LocalizationManager.GetTermTranslation( enemyAttribContainer.metaData.title, false );
				m_Description.text = LocalizationManager.GetTermTranslation( enemyAttribContainer.metaData.description, false );
				
				m_Icon.sprite = enemyAttribContainer.icon;
				m_PreviewImage.sprite = enemyAttribContainer.previewImage;
				
				float posY = 0.0f;
				
				// Stat entries stack downward from y = 0 in steps of 70: three attributes land at
				// 0, -70 and -140.
				for( int i = 0; i < enemyAttribContainer.metaData.attributes.Length; ++i )
				{
					StatsEntryController entry = Instantiate<StatsEntryController>( m_StatsEntryPrefab );
					
					// SetParent keeps the world transform by default, so scale and local position
					// are reset after parenting to fit the container.
					entry.transform.SetParent( m_StatsContainer );
					entry.transform.localScale = Vector3.one;
					entry.transform.localPosition = new Vector3( 0.0f, posY, 0.0f );
					
					entry.Initialise( enemyAttribContainer.metaData.attributes[i] );
					
					posY -= 70.0f;	
				}
				
				// Tower buttons start half a button width in and sit two widths apart: with a
				// 100-wide prefab they land at x = 50, 250, 450, leaving one width of gap between
				// them.
				float posX = m_TowerButtonPrefab.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
				float width = m_TowerButtonPrefab.GetComponent<RectTransform>().sizeDelta.x;
				
				for( int i = 0; i < enemyAttribContainer.metaData.bestDefense.Length; ++i )
				{
					TowerHelpButton towerButton = Instantiate<TowerHelpButton>( m_TowerButtonPrefab );
					
					towerButton.Initialise( enemyAttribContainer.metaData.bestDefense[i] );
					
					towerButton.transform.SetParent( m_EnemyButtonContainer );
					towerButton.transform.localScale = Vector3.one;
					towerButton.transform.localPosition = new Vector3( posX, 0.0f, 0.0f );
					
					posX += width * 2.0f;
				}
				
				// With no specialties, the whole specialty container is hidden instead of being
				// left empty.
				if( enemyAttribContainer.metaData.specialties.Length > 0 )
				{
					posY = 0.0f;
					
					for( int i = 0; i < enemyAttribContainer.metaData.specialties.Length; ++i )
					{
						RectTransform entry = Instantiate<RectTransform>( m_SpecialtyEntryPrefab );
						
						entry.SetParent( m_SpecialtyContainer );
						entry.localScale = Vector3.one;
						entry.localPosition = new Vector3( 0.0f, posY, 0.0f );
						
						string key = string.Empty;
						
						// Maps each specialty to its localization term; note that Speedy uses the
						// term ending in "Speed".
						switch( enemyAttribContainer.metaData.specialties[i] )
						{
						case EnemyMetaData.SpecialtyType.Cloaked:
							key = "Enemy/Specialty/Cloaked";
							break;
						case EnemyMetaData.SpecialtyType.Horde:
							key = "Enemy/Specialty/Horde";
							break;
						case EnemyMetaData.SpecialtyType.Infection:
							key = "Enemy/Specialty/Infection";
							break;
						case EnemyMetaData.SpecialtyType.NoPath:
							key = "Enemy/Specialty/NoPath";
							break;
						case EnemyMetaData.SpecialtyType.Speedy:
							key = "Enemy/Specialty/Speed";
							break;
						case EnemyMetaData.SpecialtyType.StealsMore:
							key = "Enemy/Specialty/StealsMore";
							break;
						case EnemyMetaData.SpecialtyType.Spider:
							key = "Enemy/Specialty/Spider";
							break;
						}
						
						entry.GetComponentInChildren<Text>().text = LocalizationManager.GetTermTranslation( key, false );
						
						// Specialty labels stack downward 60 units apart, restarting at y = 0 in
						// their own container.
						posY -= 60.0f;
					}
				}
				else
				{
					m_SpecialtyContainer.gameObject.SetActive( false );
				}
			}
		}
		
		
		/// <summary>
		/// Only starts the Close animation; leaving the menu happens in OnCloseAnimationFinished.
		/// </summary>
		public void OnBackPressed()
		{
			try
			{
				GetComponent<Animator>().SetTrigger( "Close" );
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}
		
		
		public void OnCloseAnimationFinished()
		{
			try
			{
				MenuManager.Instance().GoBack();
			}
			catch( Exception e )
			{
				ExceptionHandler.HandleException( e );
			}
		}
	}
}
