/*
 * Drives one permanent-upgrade card on the research screen. Initialise loads the item for a type,
 * sizes its icon, fills the fixed labels and fetches any running research countdown. UpdateContent
 * then redraws the level icons, the buttons, and the price and time for the next level from the
 * persisted level. Button clicks open confirmation dialogs whose callbacks start or skip research
 * through PremiumPurchaseManager, falling back to an insufficient-currency dialog that opens the
 * shop. Static events, subscribed while enabled, keep the countdown label and button states
 * current through the shared m_UpgradeData and m_ResearchCountdown.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Config;
using DorneBex.Utils;
using DorneBex.Utils.SystemTime;
using DorneBex.BaF.Persistence;
using I2.Loc;

namespace DorneBex.BaF.UI
{
	public class PermanentUpgradeItemController : MonoBehaviour 
	{

		/// <summary>
		/// Longest side, in UI units, that Initialise scales the icon to while keeping its aspect
		/// ratio.
		/// </summary>
		[SerializeField]
		float 	m_MaxPreviewImageSize = 286.0f;
		
		[SerializeField]
		Text	m_UnlockPriceLabel;
		
		[SerializeField]
		Text	m_TotalTimeLabel;
		
		[SerializeField]
		Text	m_RemainingTimeLabel;
		
		[SerializeField]
		Text	m_UpgradeNameLabel;
		
		[SerializeField]
		Text	m_UpgradeDescriptionLabel;

		/// <summary>
		/// Y anchored position that UpdateContent gives the description label once no further level
		/// remains.
		/// </summary>
		[SerializeField]
		float	m_DescriptionUnlockedYPos = 175.0f;
		
		[SerializeField]
		Image	m_Icon;

		[SerializeField]
		Image	m_LockedImage;
		
		[SerializeField]
		Button 	m_StartResearchButton;
		
		[SerializeField]
		Button 	m_SkipResearchButton;
		
		[SerializeField]
		Color 	m_TotalLockColor;
		
		[SerializeField]
		Color 	m_UnlockedLevelColor;
		
		[SerializeField]
		Color 	m_LockedLevelColor;
		
		[SerializeField]
		Color 	m_NextLevelColor;
		
		/// <summary>
		/// One icon per upgrade level, indexed like m_UpgradeData.levels. UpdateContent indexes it
		/// for every level, so it needs at least that many entries.
		/// </summary>
		[SerializeField]
		LevelIconController[] m_LevelIcons;
		
		PermanentUpgradeItem 	m_UpgradeData 		 = null;
		int 					m_UnlockPrice 		 = 0;
		/// <summary>
		/// Countdown of this item's running research, or null when none runs. It decides whether
		/// Start or Skip is shown and whether the remaining-time label is refreshed.
		/// </summary>
		Countdown 				m_ResearchCountdown  = null;
		bool					m_Unlocked			 = true;
		/// <summary>
		/// Index of the next level to research, as read from persistence. Values at or beyond
		/// levels.Length count as all levels done.
		/// </summary>
		int						m_CurrentLevel		 = 0;

		/// <summary>
		/// Each handler is removed before it is added, so no delegate is registered twice. The
		/// skipped and finished events both route to one handler because either one ends the
		/// research.
		/// </summary>
		void OnEnable()
		{
			PersistenceManager.OnHoneyDewAmountChanged       -= OnHoneyDewAmountChanged;
			PersistenceManager.OnHoneyDewAmountChanged       += OnHoneyDewAmountChanged;
			
			PremiumPurchaseManager.OnResearchCountdownSkipped -= HandleResearchCountdownFinished;
			PremiumPurchaseManager.OnResearchCountdownSkipped += HandleResearchCountdownFinished;
			
			PremiumPurchaseManager.OnResearchCountdownFinished -= HandleResearchCountdownFinished;
			PremiumPurchaseManager.OnResearchCountdownFinished += HandleResearchCountdownFinished;
			
			PremiumPurchaseManager.OnResearchCountdownUpdated -= HandleResearchCountdownUpdated;
			PremiumPurchaseManager.OnResearchCountdownUpdated += HandleResearchCountdownUpdated;
		
			PremiumPurchaseManager.OnResearchStarted -= HandleResearchStarted;					
			PremiumPurchaseManager.OnResearchStarted += HandleResearchStarted;					

			PersistenceManager.OnPermanentUpgradeUnlocked -= HandlePermanentUpgradeUnlocked;					
			PersistenceManager.OnPermanentUpgradeUnlocked += HandlePermanentUpgradeUnlocked;					
		}

		void OnDisable()
		{
			PremiumPurchaseManager.OnResearchCountdownFinished -= HandleResearchCountdownFinished;
			PremiumPurchaseManager.OnResearchCountdownSkipped -= HandleResearchCountdownFinished;
			PremiumPurchaseManager.OnResearchCountdownUpdated -= HandleResearchCountdownUpdated;

			PremiumPurchaseManager.OnResearchStarted -= HandleResearchStarted;

			PersistenceManager.OnHoneyDewAmountChanged -= OnHoneyDewAmountChanged;			

			PersistenceManager.OnPermanentUpgradeUnlocked -= HandlePermanentUpgradeUnlocked;					
		}
		
		/// <summary>
		/// Nothing is set when the database returns no item for the type, and the card then stays
		/// as authored.
		/// </summary>
		public void Initialise(PermanentUpgradeType in_UpgradeType)
		{
			m_UpgradeData = GameParams.premiumItemDB.GetPermanentUpgradeItem(in_UpgradeType);
			if(m_UpgradeData != null)
			{
				m_UnlockPrice = m_UpgradeData.price;
				
			 	// For a 200x100 sprite the ratio is 2, giving 286 by 143. For 100x200 the ratio is
			 	// 0.5, giving 143 by 286.
			 	float iconRatio = m_UpgradeData.icon.rect.width / m_UpgradeData.icon.rect.height;
				float widthSize = (iconRatio >= 1.0f) ? m_MaxPreviewImageSize : (m_MaxPreviewImageSize * iconRatio);
				float heightSize = (iconRatio < 1.0f) ? m_MaxPreviewImageSize : (m_MaxPreviewImageSize / iconRatio);
				
				m_Icon.sprite = m_UpgradeData.icon;
				m_Icon.GetComponent<RectTransform>().sizeDelta = new Vector2(widthSize, heightSize);
				
				m_UnlockPriceLabel.text = m_UnlockPrice.ToString();
				m_TotalTimeLabel.text = TimeUtils.GetFormattedTextTime(m_UpgradeData.unlockTime);				
				m_UpgradeNameLabel.text = LocalizationManager.GetTermTranslation(m_UpgradeData.itemName);
				m_UpgradeDescriptionLabel.text = LocalizationManager.GetTermTranslation(m_UpgradeData.description);
				
				m_ResearchCountdown = PremiumPurchaseManager.GetResearchItemCountdown(m_UpgradeData.id);

				// Hidden first; UpdateContent then shows either Start or Skip depending on the
				// countdown.
				m_SkipResearchButton.gameObject.SetActive(false);	
				
				m_CurrentLevel = PersistenceManager.GetUnlockedPermanentUpgradeLevel(in_UpgradeType);
								
				UpdateContent();
			}	
		}
		
		private void ShowInsufficientHoneyDewMessage()
		{
			ModalDialogManager.Create(OnInsufficientHoneyDewDialogResult, ButtonConfigType.Ok,
				ScriptLocalization.ModalDlg_InsufficientHoneyDew.Message);
		}
		
		private void UpdateRemainingTime()
		{
			if(m_ResearchCountdown != null)
			{
				m_RemainingTimeLabel.text = TimeUtils.GetFormattedCountdownTime(
					m_ResearchCountdown.GetRemainingSeconds(), true);
			}			
		}
		
		private void UpdateContent()
		{			
			if(m_UpgradeData != null)
			{
				// Re-read on every refresh so that unlocks recorded elsewhere show up here.
				m_CurrentLevel = PersistenceManager.GetUnlockedPermanentUpgradeLevel(m_UpgradeData.upgradeType);
				// True while a next level exists to research. It is false both for a negative
				// level and once all levels are done.
				bool unlocked = m_CurrentLevel >= 0 && m_CurrentLevel < m_UpgradeData.levels.Length;				

				for(int i=0; i<m_UpgradeData.levels.Length; ++i)
				{
					if(m_UpgradeData.isRelative)
						m_LevelIcons[i].text = "+";
					else
						m_LevelIcons[i].text = string.Empty;
					m_LevelIcons[i].text += m_UpgradeData.levels[i].value.ToString();
					if(m_UpgradeData.isPercentage)
						m_LevelIcons[i].text += "%";
					
					// With 3 levels and m_CurrentLevel 1, icon 0 is filled, icon 1 is highlighted
					// and icon 2 is empty. With m_CurrentLevel 3, all three icons become
					// FilledFinal.
					if(i <= m_CurrentLevel-1)
					{
						m_LevelIcons[i].state = unlocked ? LevelIconController.State.Filled : LevelIconController.State.FilledFinal;
						m_LevelIcons[i].textColor = m_UnlockedLevelColor;
					}
					if(i == m_CurrentLevel)
					{
						m_LevelIcons[i].state = LevelIconController.State.Highlighted;
						m_LevelIcons[i].textColor = m_NextLevelColor;
					}
					if(i > m_CurrentLevel)
					{
						m_LevelIcons[i].state = LevelIconController.State.Empty;
						m_LevelIcons[i].textColor = m_LockedLevelColor;
					}
				}
				
				// Start is greyed while any permanent-upgrade research is active, including this
				// card's own.
				m_StartResearchButton.interactable = !PremiumPurchaseManager.IsResearchActive<PermanentUpgradeItem>();
				
				m_StartResearchButton.gameObject.SetActive(unlocked && m_ResearchCountdown == null);
				m_SkipResearchButton.gameObject.SetActive(unlocked && m_ResearchCountdown != null);
				
				m_LockedImage.gameObject.SetActive(unlocked);

				if(!unlocked)
				{
					m_UpgradeDescriptionLabel.rectTransform.anchoredPosition = new Vector2(0, m_DescriptionUnlockedYPos);
				}
				
				if(unlocked)
				{
					// Only reached when m_CurrentLevel is a valid index, so the next level's price
					// and time are shown.
					PermanentUpgradeItem.UpgradeLevelData data = m_UpgradeData.levels[m_CurrentLevel];
					
					m_UnlockPriceLabel.text = data.price.ToString();
					
					int currentUnlockTime = data.unlockTime;
					
					PermanentUpgradeItem.UpgradeLevelData researchSpeedData = 
							PersistenceManager.GetUnlockedPermanentUpgradeLevelData(
										PermanentUpgradeType.ResearchSpeed);

					// The research-speed value is applied as a fraction: a unlockTime of 3600 with
					// 0.25 becomes 3600 - 900 = 2700. The cast truncates the reduction.
					currentUnlockTime -= (int)(currentUnlockTime * (researchSpeedData.percentage));
					
					m_TotalTimeLabel.text = TimeUtils.GetFormattedTextTime(currentUnlockTime);
										
					//update research countdown time
					if(m_ResearchCountdown != null)
					{
						UpdateRemainingTime();
					}
				}
			}
		}
		
		/// <summary>
		/// The dialog receives this item, and its answer arrives in
		/// OnUnlockUpgradeConfirmationResult.
		/// </summary>
		public void OnUnlockButtonClicked()
		{
			UnlockPermanentUpgradeConfirmation unlockDialog = ModalDialogManager.Create(
				ModalDialogType.UnlockPermanentUpgradeConfirmation, OnUnlockUpgradeConfirmationResult, 
					ButtonConfigType.None, string.Empty) 
						as UnlockPermanentUpgradeConfirmation;
						
			unlockDialog.upgradeData = m_UpgradeData;			
		}
		
		/// <summary>
		/// Does nothing while no countdown exists. Otherwise the dialog is given the seconds left.
		/// </summary>
		public void OnSkipResearchButtonClicked()
		{
			if(m_ResearchCountdown != null)
			{
				SkipResearchConfirmation skipDialog = ModalDialogManager.Create(
					ModalDialogType.SkipTimeConfirmation, OnSkipResearchConfirmationResult, 
						ButtonConfigType.None, string.Empty) 
							as SkipResearchConfirmation;
							
				skipDialog.remainingResearchTime = m_ResearchCountdown.GetRemainingSeconds(); 
			}	
		}
				
		private void OnHoneyDewAmountChanged(int in_NewAmount, int in_Delta)
		{
			try
			{
			}
			catch(System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}				
		}
		
		void OnUnlockUpgradeConfirmationResult(ModalDialog in_Dialog, 
				ModalDialogResult in_Result)
		{
			if(in_Result == ModalDialogResult.Yes)
			{				
				// A false return is treated as too little honey dew. On success the new countdown
				// is fetched before the redraw so that Skip replaces Start.
				if(PremiumPurchaseManager.StartResearch(m_UpgradeData))
				{
					m_ResearchCountdown = PremiumPurchaseManager.GetResearchItemCountdown(m_UpgradeData.id);
					UpdateContent();
				}
				else {					
					ShowInsufficientHoneyDewMessage();
			    }
			}
		}
		
		void OnSkipResearchConfirmationResult(ModalDialog in_Dialog, 
				ModalDialogResult in_Result)
		{
			if(in_Result == ModalDialogResult.Yes)
			{				
				// On success nothing is redrawn here. The card changes only when the skipped or
				// finished event reaches HandleResearchCountdownFinished.
				if(!PremiumPurchaseManager.SkipResearch(m_UpgradeData)) 
			    {					
					ShowInsufficientHoneyDewMessage();
			    }
			}
		}
		
		/// <summary>
		/// Whatever the result, opens the shop menu on its first tab.
		/// </summary>
		void OnInsufficientHoneyDewDialogResult(ModalDialog in_Dialog, 
				ModalDialogResult in_Result) 
		{
			ShopMenu shop = MenuManager.Instance().OpenMenu(MenuID.Shop) as ShopMenu;
			shop.OpenTab(0);	
		}
						
		/// <summary>
		/// Countdown updates are broadcast with an ID, so only the one matching this card's item
		/// refreshes its label.
		/// </summary>
		private void HandleResearchCountdownUpdated(string in_CountdownID, 
				int in_RemainingSeconds, float in_NormalizedElapsedTime)
		{
			try
			{
				if(m_UpgradeData != null && in_CountdownID == m_UpgradeData.id)
				{
					UpdateRemainingTime();
				}
			}
			catch(System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}				
		}
		
		/// <summary>
		/// For this card's own running research, clears the countdown and redraws so Start returns.
		/// For any other permanent upgrade it re-enables Start, since that research no longer
		/// blocks this one. The else branch also runs for this card's ID when no countdown is held.
		/// </summary>
		private void HandleResearchCountdownFinished(string in_CountdownID)
		{
			try
			{
				if(m_UpgradeData != null && m_ResearchCountdown != null && in_CountdownID == m_UpgradeData.id)
				{
					//reset local vars
					m_ResearchCountdown = null;
					
					UpdateContent();
				}
				else
				{						
					ResearchItem item = GameParams.premiumItemDB.GetResearchItem(in_CountdownID);
					if(item as PermanentUpgradeItem != null)
					{
						m_StartResearchButton.interactable = true;
					}							
				}
			}
			catch(System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}
		
		/// <summary>
		/// Redraws for any upgrade type, not only this card's. UpdateContent also reads the
		/// ResearchSpeed level, so unlocking that upgrade changes the times shown here.
		/// </summary>
		private void HandlePermanentUpgradeUnlocked(PermanentUpgradeType in_UpgradeType, int in_Level)
		{
			UpdateContent();
		}
		
		/// <summary>
		/// When a different permanent upgrade starts research, this card's Start is disabled. The
		/// card that started the research is left as UpdateContent set it after starting.
		/// </summary>
		private void HandleResearchStarted(ResearchItem in_ResearchItem)
		{
			if(in_ResearchItem as PermanentUpgradeItem != null)
			{
				if(in_ResearchItem != m_UpgradeData)
				{
					m_StartResearchButton.interactable = false;
				}
			}
		}		
	}
}
