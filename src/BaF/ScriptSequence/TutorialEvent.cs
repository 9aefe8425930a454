using System;
using DorneBex.BaF.Persistence;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	/// <summary>
	/// A game event that starts a tutorial controller. Register and Unregister hook the event up;
	/// StartController asks for the tutorial, which by default runs once per profile.
	/// </summary>
	public abstract class TutorialEvent
	{
		/// <summary>
		/// The names are the save keys of the triggered flags.
		/// </summary>
		public enum TutorialEventType
		{
			FirstHeavyTower,
			FirstPollinate,
			FirstWaterBoost,
			BeeInCave,
			FirstNectarEmpty,
			FirstNectarShort,
			FirstDungBallReceived,
			FirstNinjaWaspReceived
		}

		public delegate void DelegateEventTriggered(RuntimeAnimatorController in_Controller, TutorialEvent in_Event);
		public event DelegateEventTriggered OnEventTriggered;

		protected bool m_TriggerOnlyOnce = true;

		/// <summary>
		/// Whether the tutorial may wait for the running sequence to become interruptible, rather
		/// than being dropped.
		/// </summary>
		protected bool m_WaitForInteruptable = true;

		private RuntimeAnimatorController m_Controller;

		public bool waitForInteruptable
		{
			get { return m_WaitForInteruptable; }
		}

		public void Init(TutorialEventManager in_Manager, RuntimeAnimatorController in_Controller)
		{
			m_Controller = in_Controller;
			in_Manager.RegisterEvent(this);
			Register();
		}

		public void OnDisabled()
		{
			Unregister();
		}

		/// <summary>
		/// Called once the tutorial has been started or queued: a one-time tutorial is stored as
		/// seen and stops listening.
		/// </summary>
		public void EventTriggered()
		{
			TutorialEventType type;
			if (m_TriggerOnlyOnce)
			{
				if (TryGetEventType(out type))
				{
					PersistenceManager.SetTutorialEventTriggered(type, true);
				}
				Unregister();
			}
		}

		protected abstract void Register();

		protected abstract void Unregister();

		protected void StartController()
		{
			TutorialEventType type;
			if (m_TriggerOnlyOnce && TryGetEventType(out type) && PersistenceManager.WasTutorialEventTriggered(type))
			{
				return;
			}

			if (OnEventTriggered != null)
			{
				OnEventTriggered(m_Controller, this);
			}
		}

		/// <summary>
		/// Events are named after their type, except these two; an event without a type is not
		/// stored.
		/// </summary>
		private bool TryGetEventType(out TutorialEventType out_Type)
		{
			if (this is FirstPollinateEvent)
			{
				out_Type = TutorialEventType.FirstPollinate;
				return true;
			}
			if (this is FirstBeeInCageTutorialEvent)
			{
				out_Type = TutorialEventType.BeeInCave;
				return true;
			}
			return Enum.TryParse(GetType().Name, out out_Type);
		}
	}
}
