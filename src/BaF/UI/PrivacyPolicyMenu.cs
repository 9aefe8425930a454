/*
 * Shows the privacy policy as a menu. The close button plays the animator's "Close" trigger, and
 * OnCloseAnimationFinished returns to the previous menu through MenuManager.GoBack, passing any
 * exception to the shared handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    public class PrivacyPolicyMenu : MenuBaseComponent
    {
        [SerializeField] private float m_ScrollSpeed;
        [SerializeField] private ScrollRect m_ScrollRect = null;
        [SerializeField] private RectTransform m_ScrollContent = null;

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
        /// Only starts the close animation; going back happens in OnCloseAnimationFinished.
        /// </summary>
        public void OnCloseButtonPressed()
        {
            GetComponent<Animator>().SetTrigger("Close");
        }

        public void OnCloseAnimationFinished()
        {
            try
            {
                MenuManager.Instance().GoBack();
            }
            catch (Exception e)
            {
                Utils.ExceptionHandler.HandleException(e);
            }
        }
    }
}
