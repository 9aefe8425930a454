/*
 * Runs research timers and honey dew purchases through a scene singleton. The first instance loads
 * saved countdowns for the research items and starts a coroutine that ticks about once a second,
 * raising update events and a finish event when a countdown runs out. StartResearch charges the
 * price and saves a new countdown, and SkipResearch charges a price based on the time left and
 * raises the skip event. Finish and skip share one handler, which unlocks the result, queues the
 * item for display and deletes the countdown. Update then shows the queued completions one dialog
 * at a time while a menu is open.
 */
using UnityEngine;
using System.Collections;
using DorneBex.Utils.SystemTime;
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.UI;
using System.Collections.Generic;
using DorneBex.BaF.Premium;
using DorneBex.BaF.GameAnalytics;

using System;
using DorneBex.Utils;

namespace DorneBex.BaF.Premium
{
	public class PremiumPurchaseManager : MonoBehaviour
	{
		public delegate	void DelegateResearchCountdownFinished 	(string in_CountdownID);
		public delegate	void DelegateResearchCountdownSkipped 	(string in_CountdownID);
		public delegate void DelegateResearchCountdownUpdated	(string in_CountdownID, int in_RemainingSeconds, float in_NormalizedElapsedTime);
		public delegate void DelegateResearchStarted			(ResearchItem in_ResearchItem);
		
		/// <summary>
		/// Keyed by research item id, with an entry only while that research runs. StartResearch
		/// checks this key, which stops the same item from being started twice.
		/// </summary>
		private	Dictionary<string, Countdown>		m_ResearchItemCountdowns	= new Dictionary<string, Countdown>();
		/// <summary>
		/// Finished researches whose completion dialog has not opened yet. Each dialog removes one
		/// item.
		/// </summary>
		private	Queue<ResearchItem>					m_CompletedResearches		= new Queue<ResearchItem>();
		/// <summary>
		/// Cleared while a completion dialog is pending or open, and set again by the dialog's
		/// result handler, so dialogs open strictly one after another.
		/// </summary>
		private	bool								m_CanShowResearchCompletedDialog	= true;
		
		
		/// <summary>
		/// True until the first dialog of a batch starts. It selects the 1.5 second delay for that
		/// dialog only and is set again once the queue is empty.
		/// </summary>
		private bool m_FirstMessage			= true;
		private bool m_FirstMessageAfterStart = true;
		
		/// <summary>
		/// The static methods reach the live instance through this reference. StartResearch returns
		/// false and GetResearchItemCountdown returns null while it is null.
		/// </summary>
		private static PremiumPurchaseManager g_Instance = null;
		
		//================================================================================================//
		// MONOBEHAVIOUR METHODS																		  //
		//================================================================================================//
		
		private void Awake ()
		{
			// Only the first instance initialises. Any later copy destroys its whole GameObject at
			// once, so it never loads countdowns or subscribes handlers.
			if (g_Instance == null)
			{
				g_Instance = this;
				
				Initialise ();
			}
			else
			{
				DestroyImmediate(this.gameObject);
			}
		}

		private void	OnDestroy ()
		{
			// Singleton
			if (g_Instance == this)
			{
				// Clearing the reference lets a later instance become the singleton.
				g_Instance = null;
			}
			
			// Stops the countdown loop and any pending dialog coroutine of this instance.
			StopAllCoroutines ();
		}

		private void	Update ()
		{
			if (m_CanShowResearchCompletedDialog == true)
			{
				if (m_CompletedResearches.Count > 0)
				{
					// A queued completion is shown only while a menu is active and no other modal
					// dialog is open. ShowDelayedResearchCompleteDialog clears
					// m_CanShowResearchCompletedDialog before its first yield, so the next frame
					// does not start a second coroutine.
					if (MenuManager.Instance().isMenuActive && !ModalDialogManager.IsDialogActive())
					{
						// Example: three researches finish together. The first dialog waits 1.5
						// seconds, and the other two open without delay, each after the previous
						// one is closed. Once the queue is empty, the next batch gets the delay
						// again.
						float delay = m_FirstMessage ? 1.5f : 0f;
						StartCoroutine (ShowDelayedResearchCompleteDialog (delay));
						m_FirstMessage = false;
					}
				}
				else
				{
					m_FirstMessage = true;
				}
			}
		}

		//================================================================================================//
		// INTERFACE TO OTHER CLASSES																	  //
		//================================================================================================//
		
		public static event DelegateResearchCountdownSkipped OnResearchCountdownSkipped;
		public static event DelegateResearchCountdownFinished OnResearchCountdownFinished;
		public static event DelegateResearchCountdownUpdated OnResearchCountdownUpdated;
		public static event DelegateResearchStarted OnResearchStarted;

		//-----------------------------------------------------------------------
		public static bool StartResearch(ResearchItem in_ResearchItem)
		{
			// An item without an id can be neither keyed in the countdown dictionary nor saved, so
			// it is logged and rejected.
			if(string.IsNullOrEmpty(in_ResearchItem.id))
			{
				Debug.LogError("ResearchItem has no name: " + in_ResearchItem);
				return false;
			}

			int price = 0;
			int unlockTime = 0;

			if (in_ResearchItem is PermanentUpgradeItem)
			{
				PermanentUpgradeItem permanentUpgrade = in_ResearchItem as PermanentUpgradeItem;

				// For a permanent upgrade, the price and time come from the levels entry indexed
				// by the value stored for this upgrade type. Example: with three levels and a
				// stored value of 1, levels[1] is used. A value that is negative or at least the
				// array length makes the research unavailable.
				int currentLevel = PersistenceManager.GetUnlockedPermanentUpgradeLevel(permanentUpgrade.upgradeType);
				if (currentLevel >= 0 && currentLevel < permanentUpgrade.levels.Length)
				{
					price = permanentUpgrade.levels [currentLevel].price;
					unlockTime = permanentUpgrade.levels [currentLevel].unlockTime;
				}
				else
				{
					return false;
				}
			}
			else
			{
				// Other research items use their own flat price and unlock time.
				price = in_ResearchItem.price;
				unlockTime = in_ResearchItem.unlockTime;
			}
			
			// Is this research not running yet and is there enough honeydew?
			if (PersistenceManager.GetHoneyDewAmount () >= price &&
			    g_Instance != null && !g_Instance.m_ResearchItemCountdowns.ContainsKey (in_ResearchItem.id))
		    {
				// Apply the research speed upgrade to the unlock time.
				PermanentUpgradeItem.UpgradeLevelData researchSpeedData = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.ResearchSpeed);
				// The research speed upgrade cuts the time by its percentage, truncated to whole
				// seconds. Example: 600 seconds with a value of 25 gives 600 - 150 = 450.
				unlockTime -= (int)(unlockTime * researchSpeedData.percentage);
				Countdown countdown = new Countdown (unlockTime);
				
				// The countdown is saved under the item id so that Initialise can resume it on the
				// next start.
				countdown.Save (in_ResearchItem.id);
				
				g_Instance.m_ResearchItemCountdowns.Add (in_ResearchItem.id, countdown);
				// Honey dew is removed only after the countdown is stored. The check above
				// compared the full price, not the shortened time.
				PersistenceManager.RemoveHoneyDew (price);

				if ( OnResearchStarted != null )
				{
					OnResearchStarted( in_ResearchItem );
				}
				
				return true;
			}
			
			// Reached when honey dew is short, no instance exists, or this item is already
			// running.
			return false;
		}
		
		//-----------------------------------------------------------------------
		public static bool SkipResearch(ResearchItem in_ResearchItem)
		{
			if(string.IsNullOrEmpty(in_ResearchItem.id))
			{
				Debug.LogError("ResearchItem has no name: " + in_ResearchItem);
				return false;
			}
			
			// Skipping needs a running countdown, and without one nothing is charged.
			Countdown countdown = GetResearchItemCountdown (in_ResearchItem.id);
			
			if (countdown != null)
			{
				// The price grows with the seconds still left. See GetResearchSkipPrice.
				int price = GetResearchSkipPrice (countdown.GetRemainingSeconds ());
				
				if (PersistenceManager.GetHoneyDewAmount () >= price)
				{
					PersistenceManager.RemoveHoneyDew (price);
					
					if ( OnResearchCountdownSkipped != null )
					{
						// Initialise subscribes HandleResearchCountdownFinished to this event, so
						// raising it is what unlocks the item, queues its dialog and deletes the
						// countdown.
						OnResearchCountdownSkipped(in_ResearchItem.id);
					}

					// Track research time skip
					if(in_ResearchItem is TowerUpgradeItem)
					{
						UnityAnalyticsIntegration.CustomEvent
						(
							UnityAnalyticsIntegration.EVENT_TOWER_UPGRADE_RESEARCH_TIME_SKIPPED,
							new Dictionary<string, object>{ {UnityAnalyticsIntegration.PARAMETER_TOWER_UPGRADE_TYPE, (in_ResearchItem as TowerUpgradeItem).upgradeType.ToString()} }
						);
					}
						// Must be a permanent upgrade
					else
					{
						// Every research item that is not a TowerUpgradeItem is reported under the
						// permanent upgrade event, with its id sent as the upgrade type.
						UnityAnalyticsIntegration.CustomEvent
						(
							UnityAnalyticsIntegration.EVENT_PERMANENT_UPGRADE_RESEARCH_TIME_SKIPPED,
							new Dictionary<string, object>{ {UnityAnalyticsIntegration.PARAMETER_PERMANENT_UPGRADE_TYPE, in_ResearchItem.id} }
						);
					}
					return true;
				}
			}
			
			return false;
		}
		
		//-----------------------------------------------------------------------
		public static Countdown	GetResearchItemCountdown(string in_ID)
		{
			// Returns null when no instance exists or the id has no running countdown.
			if (g_Instance != null && g_Instance.m_ResearchItemCountdowns.ContainsKey (in_ID))
			{
				return g_Instance.m_ResearchItemCountdowns [in_ID];
			}
			
			return null;
		}
		
		//-----------------------------------------------------------------------
		public static bool	PurchasePremiumItemPackage(PremiumItemPackage in_Package)
		{
			// The items are added and the honey dew removed only after this single amount check.
			if(PersistenceManager.GetHoneyDewAmount () >= in_Package.price)
			{
				PersistenceManager.AddPremiumItems(in_Package.type, in_Package.amount);
				PersistenceManager.RemoveHoneyDew (in_Package.price);
				
				
				// Package types outside the switch keep this empty event name, and the event is
				// still sent.
				string eventType = string.Empty;
				
				switch (in_Package.type)
				{
				case PremiumItemType.Key:
					eventType = UnityAnalyticsIntegration.EVENT_KEYS_PURCHASED;
					break;
				case PremiumItemType.DungBeetleBall:
					eventType = UnityAnalyticsIntegration.EVENT_DUNG_BEETLE_BALL_PURCHASED;
					break;
				case PremiumItemType.BlackNinjaWasp:
					eventType = UnityAnalyticsIntegration.EVENT_BLACK_NINJA_WASP_PURCHASED;
					break;
				}
				
				// Track purchasing of premium item
				UnityAnalyticsIntegration.CustomEvent
				(
					eventType, 
					new Dictionary<string, object>{ {UnityAnalyticsIntegration.PARAMETER_AMOUNT, in_Package.amount.ToString ()} }
				);
				
				return true;
			}
			
			return false;
		}
		
		//-----------------------------------------------------------------------
		public static bool IsResearchActive <T>() where T : ResearchItem
		{
			// Resolves each running id through the item database and returns true at the first
			// item of type T, for example IsResearchActive<PermanentUpgradeItem>(). An id the
			// database does not know yields null, which never matches T.
			foreach (var researchItemCountdown in g_Instance.m_ResearchItemCountdowns)
			{
				ResearchItem researchItem = GameParams.premiumItemDB.GetResearchItem(researchItemCountdown.Key);
				
				if (researchItem is T)
				{
					return true;
				}
			}
			
			return false;
		}
		
		public static bool IsResearchActive(ResearchItem in_Item)
		{
			if (in_Item != null)
			{
				// Matches by id alone. A null item returns false.
				foreach(var keyValuePair in g_Instance.m_ResearchItemCountdowns)
				{
					if(keyValuePair.Key == in_Item.id)
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		//-----------------------------------------------------------------------
		public static int	GetResearchSkipPrice(int in_RemainingResearchTime)
		{
			// Multiplies the conversion rate by the seconds left and truncates. Example: a rate of
			// 0.05 with 90 seconds left gives 4.5, which becomes a price of 4.
			return (int)(GameParams.globalParameters.researchTimeToHoneyDewConversionRate * in_RemainingResearchTime);
		}
		
		//================================================================================================//
		// INTERNAL METHODS																				  //
		//================================================================================================//
		
		//-----------------------------------------------------------------------
		private void	Initialise ()
		{	
			// Create or resume countdowns.
			ResearchItem[] allResearchItems = GameParams.premiumItemDB.allResearchItems;
			// Every research item with a saved countdown is resumed as running. Items without a
			// saved countdown are idle.
			foreach(ResearchItem researchItem in allResearchItems)
			{
				Countdown countdown = Countdown.LoadCountdown (researchItem.id);
				
				if (countdown != null)
				{
					m_ResearchItemCountdowns.Add (researchItem.id, countdown);
				}
			}

			// The events are static and the handler belongs to this instance, so removing it
			// before adding it keeps one subscription per event. Skip and finish share the
			// handler, so a skipped research completes exactly like one that ran out.
			OnResearchCountdownFinished -= HandleResearchCountdownFinished;
			OnResearchCountdownFinished += HandleResearchCountdownFinished;
			OnResearchCountdownSkipped -= HandleResearchCountdownFinished;
			OnResearchCountdownSkipped += HandleResearchCountdownFinished;

			// Started after the dictionary is filled, so the first tick already sees the resumed
			// countdowns.
			StartCoroutine ( UpdateCountdowns () );
		}

		//-----------------------------------------------------------------------
		private void	RemoveResearchCountdown (string in_ID)
		{
			// Deletes the saved copy as well as the in-memory entry, so a restart does not resume
			// a research that has already finished.
			if (m_ResearchItemCountdowns.ContainsKey (in_ID))
			{
				// Make sure the countdown is not saved anymore.
				Countdown.DeleteSerializedCountdown (in_ID);
				m_ResearchItemCountdowns.Remove (in_ID);
			}
		}
		
		//-----------------------------------------------------------------------
		private IEnumerator	UpdateCountdowns ()
		{
			while (true)
			{
				// A Dictionary must not be modified while it is iterated with foreach.
				Dictionary<string, Countdown> copy = new Dictionary<string, Countdown>(m_ResearchItemCountdowns);

				foreach (var pair in copy)
				{
					// Skip this countdown, if it does not exist anymore.
					Countdown countdown = pair.Value;
					if (countdown == null)
					{
						continue;
					}

					if ( OnResearchCountdownUpdated != null )
					{
						// Each tick reports the remaining seconds and normalized progress of every
						// running research.
						OnResearchCountdownUpdated(pair.Key, countdown.GetRemainingSeconds (), countdown.GetNormalizedTimeFill () );
					}
					
					// Finish research countdown, if the time has passed.
					if (countdown.GetRemainingSeconds () <= 0)
					{
						// The finish handler removes this entry while the loop is still running,
						// which is why the loop walks a copy of the dictionary.
						if ( OnResearchCountdownFinished != null )
						{
							OnResearchCountdownFinished(pair.Key);
						}
					}
				}

				// A research that runs out is therefore noticed within about one tick.
				yield return StartCoroutine (TimeUtils.WaitForSecondsUnscaled (1f));
			}
		}
		
		//-----------------------------------------------------------------------
		private IEnumerator	ShowDelayedResearchCompleteDialog (float in_Delay)
		{
			// Throttle toggle for recursion protection.
			m_CanShowResearchCompletedDialog = false;
			
			// Delay this to gracefully handle diverging speed of MonoBehaviour callbacks.
			yield return StartCoroutine (TimeUtils.WaitForSecondsUnscaled (in_Delay));
			
			// Only this coroutine dequeues, and Update starts it only when the queue is non-empty
			// with m_CanShowResearchCompletedDialog set.
			ResearchItem researchItem = m_CompletedResearches.Dequeue ();
			ResearchCompletedDialog dialog = ModalDialogManager.Create (ModalDialogType.ResearchCompleted, 
			                                                 HandleResearchCompletedDialogResult,
			                                                 ButtonConfigType.None,
			                                                 string.Empty)
				as ResearchCompletedDialog;
			
			
			// The dialog's result handler sets m_CanShowResearchCompletedDialog again, which lets
			// Update start the next queued dialog.
			dialog.researchItem = researchItem;
		}
		
		//================================================================================================//
		// EVENT & DELEGATE HANDLING																	  //
		//================================================================================================//
		
		//-----------------------------------------------------------------------
		private void	HandleResearchCountdownFinished (string in_CountdownID)
		{
			// Runs for both finished and skipped countdowns. Exceptions go to ExceptionHandler, so
			// they do not escape into the event call inside UpdateCountdowns or SkipResearch.
			try
			{
				// Add research item to completed researches.
				ResearchItem researchItem = GameParams.premiumItemDB.GetResearchItem (in_CountdownID);
				// An id the database does not know is neither unlocked nor queued, but its
				// countdown is still removed.
				if (researchItem != null)
				{
					// A tower upgrade unlocks its tower, and a permanent upgrade moves to its next
					// level, whose price and time StartResearch reads next. Other item types are
					// only queued for the dialog.
					if (researchItem is TowerUpgradeItem)
					{
						TowerUpgradeItem upgradeItem = researchItem as TowerUpgradeItem;

						// Unlock tower upgrade.
						PersistenceManager.UnlockTower ( upgradeItem.upgradeType );
					}
					else if (researchItem is PermanentUpgradeItem)
					{
						PermanentUpgradeItem upgradeItem = researchItem as PermanentUpgradeItem;

						// Unlock next level of permanent upgrade.
						PersistenceManager.UnlockNextPermanentUpgradeLevel(upgradeItem.upgradeType);
					}
	
					// Show new item.
					m_CompletedResearches.Enqueue (researchItem);
				}
				
				// Remove countdown.
				RemoveResearchCountdown (in_CountdownID);
			}
			catch (Exception exception)
			{
				ExceptionHandler.HandleException (exception);
			}
		}
		
		
		//-----------------------------------------------------------------------
		private void	HandleResearchCompletedDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
		{
			try
			{
				// Any result, whatever button closed the dialog, allows the next completion
				// dialog.
				m_CanShowResearchCompletedDialog = true;
			}
			catch (Exception exception)
			{
				ExceptionHandler.HandleException (exception);
			}
		}
	}
}
