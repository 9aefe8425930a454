/*
 * Builds the level's tutorial events and links them to animator controllers set in the inspector,
 * doing nothing on level 1. Start creates one event per type in a dictionary. It then calls Init
 * on each event whose type appears in m_Controller, passing the matching controller. When an event
 * fires, the manager detaches from it and hands its controller to ScriptSequenceManager. Disabling
 * the manager calls OnDisabled on every event.
 */
using System;
using System.Collections.Generic;

using DorneBex.BaF.Game;
using DorneBex.Utils;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	public class TutorialEventManager : MonoBehaviour
	{
		[Serializable]
		public struct EventController
		{
			public TutorialEvent.TutorialEventType type;
			public RuntimeAnimatorController controller;
		}

		[SerializeField]
		private EventController[] m_Controller;

		private Dictionary<TutorialEvent.TutorialEventType, TutorialEvent> m_EventList;
		
		private void Start()
		{
			GenerateEventList();
			InitEvents();
		}

		private void OnDisable()
		{
			UnregisterTutorialEvents();
		}

		private void GenerateEventList()
		{
			// On level 1 m_EventList stays null, which is why InitEvents and
			// UnregisterTutorialEvents check the same condition.
			if(Level.Instance().levelFile.levelNumber == 1)
				return;

			m_EventList = new Dictionary<TutorialEvent.TutorialEventType, TutorialEvent>();
			
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstHeavyTower, new FirstHeavyTower());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstPollinate, new FirstPollinateEvent());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstWaterBoost, new FirstWaterBoost());
			m_EventList.Add(TutorialEvent.TutorialEventType.BeeInCave, new FirstBeeInCageTutorialEvent());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstNectarEmpty, new FirstNectarEmpty());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstNectarShort, new FirstNectarShort());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstDungBallReceived, new FirstDungBallReceived());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstNinjaWaspReceived, new FirstNinjaWaspReceived());
		}

		private void InitEvents()
		{
			if(Level.Instance().levelFile.levelNumber == 1)
				return;

			for(int i = 0; i < m_Controller.Length; ++i)
			{
				TutorialEvent e = null;
				m_EventList.TryGetValue(m_Controller[i].type, out e);
				if(e != null)
				{
					e.Init(this, m_Controller[i].controller);
				}
			}
		}

		public void RegisterEvent(TutorialEvent in_Event)
		{
			in_Event.OnEventTriggered -= OnEventTriggered;
			in_Event.OnEventTriggered += OnEventTriggered;
		}

		private void UnregisterTutorialEvents()
		{
			if(Level.Instance().levelFile.levelNumber == 1)
				return;

			foreach(TutorialEvent e in m_EventList.Values)
			{
				e.OnDisabled();
			}
		}
		
		private void OnEventTriggered(RuntimeAnimatorController in_Controller, TutorialEvent in_Event)
		{
			try
			{
				// Detached before handing over, so an event reaches the sequence manager at most
				// once until RegisterEvent attaches it again.
				in_Event.OnEventTriggered -= OnEventTriggered;
				ScriptSequenceManager.SetTutorialEventControllerActive(in_Controller, in_Event);
			}
			catch(Exception e){  ExceptionHandler.HandleException(e); }
		}
	}
}
