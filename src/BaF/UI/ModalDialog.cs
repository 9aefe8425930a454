using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// A dialog made by ModalDialogManager. The first button pressed closes it and hands its result
	/// to the callback once; the callback may open the next dialog.
	/// </summary>
	public class ModalDialog : MonoBehaviour, IModalDialogButtonListener
	{
		public delegate void DelegateModalDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result);

		[SerializeField]
		private Text m_MessageLabel;

		/// <summary>
		/// Shown for ButtonConfigType.Ok, and Yes and No for YesNo; None keeps the prefab's buttons.
		/// </summary>
		[SerializeField]
		private GameObject m_OkButton;

		[SerializeField]
		private GameObject m_YesButton;

		[SerializeField]
		private GameObject m_NoButton;

		private DelegateModalDialogResult m_Callback;
		private List<ModalDialogButton> m_Buttons = new List<ModalDialogButton>();
		private bool m_IsClosed;

		public void Initialise(DelegateModalDialogResult in_Callback, ButtonConfigType in_Buttons, string in_Message)
		{
			m_Callback = in_Callback;

			if (m_MessageLabel != null)
			{
				m_MessageLabel.text = in_Message;
			}

			if (in_Buttons != ButtonConfigType.None)
			{
				SetButtonActive(m_OkButton, in_Buttons == ButtonConfigType.Ok);
				SetButtonActive(m_YesButton, in_Buttons == ButtonConfigType.YesNo);
				SetButtonActive(m_NoButton, in_Buttons == ButtonConfigType.YesNo);
			}
		}

		public void RegisterButton(ModalDialogButton in_Button)
		{
			if (!m_Buttons.Contains(in_Button))
			{
				m_Buttons.Add(in_Button);
				in_Button.OnButtonClicked += HandleButtonClicked;
			}
		}

		public void DeregisterButton(ModalDialogButton in_Button)
		{
			m_Buttons.Remove(in_Button);
			in_Button.OnButtonClicked -= HandleButtonClicked;
		}

		/// <summary>
		/// The dialog is gone from the manager before the callback runs, so a dialog opened by the
		/// callback is the only active one.
		/// </summary>
		protected void Close(ModalDialogResult in_Result)
		{
			if (m_IsClosed)
			{
				return;
			}

			m_IsClosed = true;
			ModalDialogManager.DialogClosed(this);
			Destroy(gameObject);

			if (m_Callback != null)
			{
				m_Callback(this, in_Result);
			}
		}

		private void HandleButtonClicked(ModalDialogButton in_Button)
		{
			Close(in_Button.result);
		}

		private static void SetButtonActive(GameObject in_Button, bool in_Active)
		{
			if (in_Button != null)
			{
				in_Button.SetActive(in_Active);
			}
		}
	}
}
