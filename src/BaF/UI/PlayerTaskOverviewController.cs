using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DorneBex.Utils;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// UI element which displays newly added player tasks.
	/// </summary>
	public class PlayerTaskOverviewController : MonoBehaviour
	{
		#region Singleton code
		///<summary>
		/// Pointer to the one instance of this class
		/// </summary>
		private static PlayerTaskOverviewController g_Instance = null;

		///<summary>
		/// Returns a pointer to the single instance of this class, or null if none has been created yet.
		/// </summary>
		public static PlayerTaskOverviewController Instance 
		{ 
			get { return g_Instance; }			
		}
		#endregion

		private void Awake()
		{
			// The first instance wins; later ones keep working but are not reachable through
			// Instance.
			if (g_Instance == null)
			{
				g_Instance = this;
			}
			m_Animator = GetComponent<Animator>();
			// One entry is created up front and reused for every task shown, so Show only swaps
			// its text.
			m_CurrentTask = AddTask(string.Empty);
		}
		private void OnEnable()
		{
			if (m_Animator != null)
			{
				if (m_IsVisible)
				{
					m_Animator.SetTrigger("Show");
				}
			}
			Level.OnLevelCompleted -= HandleLevelEnded;
			Level.OnLevelCompleted += HandleLevelEnded;
			Level.OnLevelFailed -= HandleLevelEnded;
			Level.OnLevelFailed += HandleLevelEnded;
		}
		private void OnDisable()
		{
			Level.OnLevelCompleted -= HandleLevelEnded;
			Level.OnLevelFailed -= HandleLevelEnded;
		}

		#region Update methods
		private void Update()
		{
			// Queued entries are inserted one at a time, with at least one second between them.
			if (!m_AddAnimationActive && m_TaskQueue.Count > 0)
			{
				StartCoroutine(AnimateInsertTask(m_TaskQueue.Dequeue()));
			}
		}
		#endregion

		private void OnDestroy()
		{
			if (g_Instance == this)
			{
				g_Instance = null;
			}
		}

		#region methods
		/// <summary>
		/// Show this panel if not active, otherwise replaces the current active text
		/// </summary>
		/// <param name="in_Text">new player task text</param>
		public void Show(string in_Text)
		{
			// The delayed hide of a task done before must not hide this one.
			CancelInvoke("Hide");
			if (!m_IsVisible)
			{
				m_Animator.SetTrigger("Show");
				m_CurrentTask.text = in_Text;
				m_CurrentTask.completed = false;
				m_IsVisible = true;
			}
			else
			{
				StartCoroutine(HideAndShowNewTask(in_Text));
			}
		}

		public void ReplaceText(string in_Text)
		{
			if (m_CurrentTask != null)
			{
				m_CurrentTask.text = in_Text;
			}
		}

		/// <summary>
		/// Marks the current task as completed and optionally hides the panel afterwards
		/// </summary>
		/// <param name="in_HideAfterSeconds">delay before hiding; no hiding if not positive</param>
		public void MarkTaskAsDone(float in_HideAfterSeconds = -1)
		{			
			// An empty entry means no task is showing, so there is nothing to check off.
			if (!string.IsNullOrEmpty(m_CurrentTask.text))
			{
				m_CurrentTask.completed = true;
				if (in_HideAfterSeconds > 0)
				{
					// Hide is invoked by name through Invoke, so renaming it breaks the delayed
					// hide.
					Invoke("Hide", in_HideAfterSeconds);
				}
			}
		}

		/// <summary>
		/// Hides this panel immediately.
		/// </summary>
		public void Hide()
		{
			m_Animator.SetTrigger("Hide");
		}

		#endregion

		#region private methods

		//--Animation methods
		private IEnumerator HideAndShowNewTask(string in_Text)
		{
			Hide();
			// Waits for the hide animation to call OnHideAnimationEnded; without that event this
			// loop never ends.
			while(m_IsVisible)
			{
				yield return new WaitForEndOfFrame();
			}
			Show(in_Text);
		}
		private IEnumerator AnimateInsertTask(PlayerTaskEntryController in_Task)
		{
			m_AddAnimationActive = true;
			float entryHeight = m_LinePrefab.GetComponent<RectTransform>().rect.height;

			m_Tasks.Insert(0, in_Task);
			// The new entry is placed below the existing ones; with a height of 40 and three
			// entries the third sits at y = -80.
			in_Task.GetComponent<RectTransform>().localPosition = new Vector3 (0, -entryHeight * (m_Tasks.Count - 1), 0);
			in_Task.gameObject.SetActive(true);
			in_Task.Show();
			// The content height grows with the list so a scroll view can reach every entry.
			m_ContentRoot.sizeDelta = new Vector2 (m_ContentRoot.sizeDelta.x, entryHeight * m_Tasks.Count);

			yield return new WaitForSeconds(1.0f);
			m_AddAnimationActive = false;
		}

		//--UI Control
		private PlayerTaskEntryController AddTask(string in_Text)
		{
			PlayerTaskEntryController entry = GameObject.Instantiate(m_LinePrefab);
			RectTransform entryTransform = entry.GetComponent<RectTransform>();
			entryTransform.SetParent(m_ContentRoot);
			entryTransform.localScale = Vector3.one;
			entryTransform.localPosition = Vector3.zero;
			entry.text = in_Text;
			// Kept inactive until AnimateInsertTask shows it.
			entry.gameObject.SetActive(false);
			m_TaskQueue.Enqueue(entry);
			return entry;
		}

		#endregion

		public void OnHideAnimationEnded()
		{
			try
			{
				// Called from the hide animation; clearing the text keeps MarkTaskAsDone from
				// checking off a hidden task.
				m_IsVisible = false;
				m_CurrentTask.text = string.Empty;
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}
		//--Event handlers--//
		private void HandleLevelEnded()
		{
			try
			{
				Hide();
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}
		//-- serialised fields --//
		[SerializeField] PlayerTaskEntryController m_LinePrefab;
		[SerializeField] RectTransform m_ContentRoot;

		//-- private fields --//
		private List<PlayerTaskEntryController> m_Tasks = new List<PlayerTaskEntryController>();
		private Queue<PlayerTaskEntryController> m_TaskQueue = new Queue<PlayerTaskEntryController>();
		private Animator m_Animator;
		private bool m_AddAnimationActive;
		private PlayerTaskEntryController m_CurrentTask;
		private bool m_IsVisible;
	}
}
