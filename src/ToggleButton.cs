/*
 * Two-state button that shows one of two child visuals and raises OnToggled when a click changes
 * its state. In activate-only mode, clicks can turn it on but never off, so it behaves like one
 * choice in a group.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex
{
	public class ToggleButton : MonoBehaviour 
	{

		[SerializeField]
		RectTransform m_ActiveTransform = null;
		[SerializeField]
		RectTransform m_InactiveTransform = null;

		[SerializeField]
		bool m_ActivateOnly = false;

		/// <summary>
		/// Initial state, set in the inspector. The visuals are only refreshed when the state
		/// changes through active or a click.
		/// </summary>
		[SerializeField]
		bool m_Active = true;
		public bool active { 
			get { return m_Active; }
			// Setting the state from code refreshes the visuals but does not raise OnToggled.
			set { m_Active = value; UpdateToggle(); }}

		public delegate void DelegateToggled(ToggleButton in_ToggleButton, bool in_Value);

		public event DelegateToggled OnToggled;

		void Start()
		{
			// Clicks are wired to OnClick only when a Button component sits on the same object.
			if(GetComponent<Button>()	!= null)
				GetComponent<Button>().onClick.AddListener(()=> OnClick());
		}

		void UpdateToggle()
		{
			m_InactiveTransform.gameObject.SetActive(!m_Active);
			m_ActiveTransform.gameObject.SetActive(m_Active);		
		}

		public void OnClick()
		{				
			// With m_ActivateOnly true, a click on an inactive button turns it on, while a click
			// on an active one is ignored and raises no event.
			if(m_ActivateOnly == false || (m_ActivateOnly == true && m_Active == false))
			{
				m_Active = !m_Active;
				UpdateToggle();

				if(OnToggled != null)
				{
					OnToggled(this, m_Active);
				}
			}
		}
	
	}
}
