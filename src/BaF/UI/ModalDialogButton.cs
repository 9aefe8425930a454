using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// A dialog button that answers with one result. It registers with the dialog above it while it
	/// is enabled, so a hidden button takes no part.
	/// </summary>
	public class ModalDialogButton : MonoBehaviour
	{
		public delegate void DelegateButtonClicked(ModalDialogButton in_Button);
		public event DelegateButtonClicked OnButtonClicked;

		[SerializeField]
		private ModalDialogResult m_Result;

		private IModalDialogButtonListener m_Listener;

		public ModalDialogResult result
		{
			get { return m_Result; }
		}

		private void Awake()
		{
			Button button = GetComponent<Button>();
			if (button != null)
			{
				button.onClick.AddListener(() => OnClick());
			}
		}

		private void OnEnable()
		{
			m_Listener = GetComponentInParent<ModalDialog>();
			if (m_Listener != null)
			{
				m_Listener.RegisterButton(this);
			}
		}

		private void OnDisable()
		{
			if (m_Listener != null)
			{
				m_Listener.DeregisterButton(this);
				m_Listener = null;
			}
		}

		public void OnClick()
		{
			if (OnButtonClicked != null)
			{
				OnButtonClicked(this);
			}
		}
	}
}
