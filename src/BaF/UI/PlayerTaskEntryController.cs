using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// A single entry in a player task list, with a checkmark and animation control.
	/// </summary>
	public class PlayerTaskEntryController : MonoBehaviour
	{
		#region core logic
		//-- serialised fields --//
		[SerializeField] private Image m_CheckedImage;
		[SerializeField] private Text m_Label;

		/// <summary>
		/// Text of the player task represented by this entry
		/// </summary>
		public string text
		{
			// Keeps its own copy of the text so it can be read without touching the label.
			get { return m_Text; }
			set 
			{ 
				m_Text = value;
				m_Label.text = m_Text;
			}
		}

		/// <summary>
		/// Indicates whether the task has been completed
		/// </summary>
		public bool completed
		{
			get { return m_TaskCompleted; }
			set 
			{ 
				m_TaskCompleted = value;
				m_CheckedImage.enabled = m_TaskCompleted;
				// The animation trigger fires only when a task becomes completed, never when it is
				// reset.
				if (m_TaskCompleted)
				{
					gameObject.GetComponent<Animator>().SetTrigger("StatusChange");
				}
			}
		}

		//-- private fields --//
		private string m_Text;
		private bool m_TaskCompleted;		
		#endregion

		#region Unity event methods
		private void OnEnable()
		{
			// Every reuse of the entry starts unchecked.
			completed = false;
		}

		private void OnDisable()
		{
		}
		#endregion

		#region methods
		/// <summary>
		/// Called when the entry is inserted into the task list.
		/// </summary>
		public void Show()
		{
		}

		#endregion
	}
}
