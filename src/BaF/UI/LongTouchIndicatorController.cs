using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DorneBex.Utils;
using DorneBex.Utils.Gestures;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Controlls the radial indicator for the long touch visualisation.
	/// It allows the game to determine whether the long touch is charging, has been cancelled or has fully charged.
	/// </summary>
	public class LongTouchIndicatorController : MonoBehaviour
	{
		//-- Enumerations --//
		public enum State
		{
			/// <summary>
			/// Charge runs the shrinking ring, CancelCharge hides it at once, FadeOut fades it, and
			/// Invisible is only the initial state.
			/// </summary>
			Charge,
			CancelCharge,
			FadeOut,
			Invisible
		}
		#region Singleton code

		///<summary>
		/// Pointer to the one instance of this class
		/// </summary>
		private static LongTouchIndicatorController g_Instance = null;

		///<summary>
		/// Returns a pointer to the single instance of this class. The instance is looked up in the scene if it is not known yet.
		/// </summary>
		private static LongTouchIndicatorController instance 
		{
			get
			{ 
				// Cached after the first lookup so later calls skip the scene search.
				if(g_Instance == null)
				{
					g_Instance = FindObjectOfType<LongTouchIndicatorController>();
                }

				return g_Instance; 
			}			
		}
		#endregion
		//-- delegates --//
		public delegate void DelegateLongTouchFullyCharged();
		public delegate void DelegateLongTouchCanceled();
		public delegate void DelegateLongTouchStart();

		//-- events --//
		public static event DelegateLongTouchFullyCharged OnDelegateLongTouchFullyCharged;
		public static event DelegateLongTouchCanceled OnLongTouchCanceled;
		public static event DelegateLongTouchStart OnLongTouchStarted;

		//-- private fields --//
		private Image m_IndicatorImage;
		private Transform m_Target;
		private Vector3 m_CurrentPosition;
		private bool m_FullyCharged;
		private bool m_IsFirstTouch = true;
		private RaycastHit m_RaycastData = new RaycastHit();
		private State m_State = State.Invisible;

		//-- serialised fields --//
		[SerializeField] private float m_MaxRadiusInches = 1.5f;
		[SerializeField] private float m_MinRadiusInches = 0.75f;

		//-- public accessors --//

		public static bool fullyCharged
		{
			get { return instance.m_FullyCharged; }
		}

		public static bool visible
		{
			get { return instance.m_IndicatorImage.enabled; }
		}

		//--Unity events--//
		/// <summary>
		/// Unity event called when the script gets loaded. 
		/// Fetches the radial indicator image sprite and disables it.
		/// </summary> 
		private void Awake()
		{
			m_IndicatorImage = GetComponent<Image>();
			m_IndicatorImage.enabled = false;
		}

		/// <summary>
		/// Unity event called when a new level gets loaded.
		/// Disables the radial indicator.
		/// </summary>
		/// <param name="in_Level">the level which just has been loaded</param>
		private void OnLevelWasLoaded(int in_Level)
		{
			try
			{
				m_IndicatorImage.enabled = false;
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// Unity event called once per frame.
		/// Updates the position of the charging indicator if a target object has been provided.
		/// </summary>
		private void Update()
		{
			if (m_Target != null)
			{
				// A target pins the ring to that object's screen position, even while the camera
				// moves.
				m_CurrentPosition = Camera.main.WorldToScreenPoint(m_Target.position);
			}
			else
			{
				Vector2 touchPosition = GestureManager.Instance().GetTouchPosition();
				// A zero touch position is treated as no touch, so the ring stays where it last
				// was.
				if (touchPosition != Vector2.zero)
				{
					m_CurrentPosition = touchPosition;
				}
			}
			m_IndicatorImage.rectTransform.position = m_CurrentPosition;
		}

		///<summary>
		/// Starts the charging indicator animation at the current touch position or over a predefined position.
		/// </summary>
		/// <param name="in_ChargeTime">Time in seconds it takes for the long touch to fully charge.</param>
		/// <param name="in_Target">Optional. If no world position is supposed to be provided provide no value or null here.</param>
		public static void StartCharge(float in_ChargeTime, Transform in_Target = null)
		{
			// Only restarts when not already charging, so repeated calls during one hold do not
			// reset the timer.
			if (instance.m_State != State.Charge)
			{
				instance.StopAllCoroutines();
				instance.StartCoroutine(instance.AnimateCharge(in_ChargeTime, in_Target));
			}
		}
		/// <summary>
		/// Cancels this instances charging indicator.
		/// </summary>
		public static void CancelCharge(Transform in_Target = null)
		{
			// Does nothing while the ring is hidden, so no cancel event fires when nothing was
			// shown.
			if (visible && instance.m_State != State.CancelCharge)
			{
				instance.StopAllCoroutines();				
	 			instance.StartCoroutine(instance.AnimateCancelCharge(in_Target));
			}
		}

		/// <summary>
		/// Fades out the radial indicator, terminating any charging animation.
		/// </summary>
		public static void StartFadeOut(Transform in_Target = null)
		{
			if (visible && instance.m_State != State.FadeOut)
			{
				instance.StopAllCoroutines();
				instance.StartCoroutine(instance.AnimateFadeOut(in_Target));
			}
		}

		private IEnumerator AnimateCharge(float in_ChargeTime, Transform in_Target = null)
		{
			if (OnLongTouchStarted != null)
			{
				OnLongTouchStarted();
			}
			
			m_FullyCharged = false;
			m_Target = in_Target;
            m_State = State.Charge;

			m_IndicatorImage.enabled = true;
			m_IndicatorImage.fillAmount = 1.0f;
			var colour = m_IndicatorImage.color;
			colour.a = 1.0f;
			m_IndicatorImage.color = colour;

			// Some devices report a dpi of 0, so 96 is used instead to keep the radius non-zero.
			float dpi = (Screen.dpi > 0) ? Screen.dpi : 96.0f;
			// Sizes are scaled against a 1920 pixel wide reference; on a 960 pixel wide screen at
			// 96 dpi the maximum is 1.5 * 96 * 2 = 288 pixels.
			float scaling = 1920.0f / Screen.width;
            float maxRadiusPixels = m_MaxRadiusInches * dpi * scaling;
			float minRadiusPixels = m_MinRadiusInches * dpi * scaling;

			float elapsedTime = 0.0f;			
			// Unscaled time keeps the charge running while the game is paused or slowed.
			while(elapsedTime <= in_ChargeTime)
			{
				elapsedTime += Time.unscaledDeltaTime;
                // Clamped to 1 so the last frame, which can overshoot the charge time, never
                // shrinks the ring below the minimum radius.
                float interpolationFactor = Mathf.Min(elapsedTime / in_ChargeTime, 1.0f);
				float size = maxRadiusPixels * (1.0f - interpolationFactor) + minRadiusPixels * interpolationFactor;
				m_IndicatorImage.rectTransform.sizeDelta = new Vector2(size, size); 

				yield return new WaitForEndOfFrame();
			}
			
			// Only reached when the loop finishes; StopAllCoroutines from a cancel or fade skips
			// this, so no full-charge event follows a cancel.
			m_FullyCharged = true;
			if (OnDelegateLongTouchFullyCharged != null)
			{
				OnDelegateLongTouchFullyCharged();
			}
		}
		
		private IEnumerator AnimateCancelCharge(Transform in_Target)
		{
            m_State = State.CancelCharge;
			m_Target = in_Target;
			if (OnLongTouchCanceled != null)
			{
				OnLongTouchCanceled();
			}
			m_FullyCharged = false;
			m_IndicatorImage.enabled = false;
			yield return null;
		}
		
		private IEnumerator AnimateFadeOut(Transform in_Target)
		{
			// The fade reports a cancel too, so listeners treat fading out like an interrupted
			// charge.
			if (OnLongTouchCanceled != null)
			{
				OnLongTouchCanceled();
			}
			m_Target = in_Target;
			m_State = State.FadeOut;
			//it's fine to stop coroutines on sending an event since there's no event that SHOULD happen after
			float elapsedTime = 0.0f;
			float fadeOutDuration = 0.3f;
			Color colour = m_IndicatorImage.color;
			while (elapsedTime <= fadeOutDuration)
			{
				elapsedTime += Time.unscaledDeltaTime;
				colour.a = 1.0f - (elapsedTime / fadeOutDuration);
				m_IndicatorImage.color = colour;
				
				yield return new WaitForEndOfFrame();
			}
			// Alpha goes back to 1 after hiding so the next charge starts fully opaque.
			colour.a = 1.0f;
			m_IndicatorImage.color = colour;

			m_IndicatorImage.enabled = false;
			m_FullyCharged = false;
		}
	}
}
