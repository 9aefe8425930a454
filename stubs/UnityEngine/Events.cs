// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
// Persistent (inspector-wired) calls are not modelled: the host calls those handlers itself.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 in_Arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners are not serialized, so a clone starts without them, as in the engine.
		[NonSerialized]
		private List<Delegate> m_Calls;

		private List<Delegate> calls
		{
			get
			{
				if (m_Calls == null)
				{
					m_Calls = new List<Delegate>();
				}
				return m_Calls;
			}
		}

		protected void AddCall(Delegate in_Call)
		{
			calls.Add(in_Call);
		}

		protected void RemoveCall(Delegate in_Call)
		{
			calls.Remove(in_Call);
		}

		/// <summary>
		/// A snapshot, so listeners added or removed during Invoke take effect on the next one.
		/// </summary>
		protected Delegate[] GetCalls()
		{
			return calls.ToArray();
		}

		public void RemoveAllListeners()
		{
			calls.Clear();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction in_Call)
		{
			AddCall(in_Call);
		}

		public void RemoveListener(UnityAction in_Call)
		{
			RemoveCall(in_Call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in GetCalls())
			{
				call();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> in_Call)
		{
			AddCall(in_Call);
		}

		public void RemoveListener(UnityAction<T0> in_Call)
		{
			RemoveCall(in_Call);
		}

		public void Invoke(T0 in_Arg0)
		{
			foreach (UnityAction<T0> call in GetCalls())
			{
				call(in_Arg0);
			}
		}
	}
}
