using System;
using System.Collections.Generic;
using DorneBex.BaF.Game;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Makes dialogs from one prefab per dialog type under its own (overlay) transform. While any
	/// dialog is open the ModalDialog pause is set.
	/// </summary>
	public class ModalDialogManager : PrivateSingleton<ModalDialogManager>
	{
		[Serializable]
		public class DialogData
		{
			public ModalDialogType type;

			public ModalDialog prefab;
		}

		[SerializeField]
		private List<DialogData> m_Dialogs = new List<DialogData>();

		private List<ModalDialog> m_ActiveDialogs = new List<ModalDialog>();

		public static ModalDialog Create(ModalDialog.DelegateModalDialogResult in_Callback, ButtonConfigType in_Buttons, string in_Message)
		{
			return Create(ModalDialogType.Generic, in_Callback, in_Buttons, in_Message);
		}

		/// <summary>
		/// Returns the dialog at once, so the caller can fill in the typed dialog's data; null if
		/// there is no manager or no prefab for the type.
		/// </summary>
		public static ModalDialog Create(ModalDialogType in_Type, ModalDialog.DelegateModalDialogResult in_Callback, ButtonConfigType in_Buttons, string in_Message)
		{
			ModalDialogManager manager = Instance;
			if (manager == null)
			{
				Debug.LogError("No ModalDialogManager for dialog " + in_Type);
				return null;
			}

			DialogData data = manager.m_Dialogs.Find(d => d.type == in_Type);
			if (data == null || data.prefab == null)
			{
				Debug.LogError("No dialog prefab for " + in_Type);
				return null;
			}

			ModalDialog dialog = Instantiate(data.prefab);
			dialog.transform.SetParent(manager.transform);
			dialog.transform.localPosition = Vector3.zero;
			dialog.transform.localScale = Vector3.one;
			dialog.Initialise(in_Callback, in_Buttons, in_Message);

			manager.m_ActiveDialogs.Add(dialog);
			PauseManager.SetPauseEnabled(PauseManager.PauseType.ModalDialog, true);

			return dialog;
		}

		public static bool IsDialogActive()
		{
			return Instance != null && Instance.m_ActiveDialogs.Count > 0;
		}

		public static void DialogClosed(ModalDialog in_Dialog)
		{
			if (Instance != null && Instance.m_ActiveDialogs.Remove(in_Dialog) && Instance.m_ActiveDialogs.Count == 0)
			{
				PauseManager.SetPauseEnabled(PauseManager.PauseType.ModalDialog, false);
			}
		}
	}
}
