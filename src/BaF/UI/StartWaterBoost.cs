/*
 * Shows the water boost button once the level reaches the boost level, unless a boost is already
 * running, and starts the boost when the button is pressed. On enable, the button's state is read
 * directly from the level, so it is right even if the event fired while the component was
 * disabled.
 */
using DorneBex.BaF.Game;
using UnityEngine;
using DorneBex.Utils;
using System;

namespace DorneBex.BaF.UI
{
	public class StartWaterBoost : MonoBehaviour
    {	
        void OnEnable()
        {
            m_BoostButtonGO.SetActive(Level.Instance().boostLevelReached);
			Level.OnBoostLevelReached -= OnBoostLevelReached;
            Level.OnBoostLevelReached += OnBoostLevelReached;
        }

        void OnDisable()
        {
			Level.OnBoostLevelReached -= OnBoostLevelReached;
        }

		[SerializeField] private GameObject m_BoostButtonGO;
        private bool m_BoostButtonActive;

        public void StartBoost()
        {
            // The button is hidden before the boost starts, so it cannot be pressed a second time.
            m_BoostButtonGO.SetActive(false);
            Level.Instance().StartBoost();
            m_BoostButtonActive = false;
        }

		private void OnBoostLevelReached()
		{
			try
			{
				if (!Level.Instance().IsBoosted())
                {
                    m_BoostButtonActive = true;
                    m_BoostButtonGO.SetActive(true);
                }
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

	}
}
