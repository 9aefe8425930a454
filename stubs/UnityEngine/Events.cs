// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with persistent (inspector-
// wired) calls, which the host adds as a scene or prefab file would hold them, and runtime listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 in_Arg0);

	// A call the inspector wires: a public method of the target, with no parameter or one whose argument
	// is kept as an Object or as text.
	[Serializable]
	internal class PersistentCall
	{
		public Object m_Target;
		public string m_MethodName;
		public Object m_ObjectArgument;
		public string m_StringArgument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		// Serialized, so a clone calls its own copy of a target inside the cloned object.
		private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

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

		// The host's stand-in for wiring a call in the inspector.
		public void AddPersistentListener(Object in_Target, string in_Method, object in_Argument = null)
		{
			m_PersistentCalls.Add(new PersistentCall { m_Target = in_Target, m_MethodName = in_Method, m_ObjectArgument = in_Argument as Object,
				m_StringArgument = in_Argument == null || in_Argument is Object ? null : Convert.ToString(in_Argument, CultureInfo.InvariantCulture) });
		}

		// As in the engine, persistent calls run before runtime listeners and skip destroyed targets.
		protected void InvokePersistentCalls()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.m_Target == null)
				{
					continue;
				}
				bool hasArgument = call.m_ObjectArgument != null || call.m_StringArgument != null;
				MethodInfo method = Array.Find(call.m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public),
					m => m.Name == call.m_MethodName && m.GetParameters().Length == (hasArgument ? 1 : 0));
				Type type = hasArgument ? method.GetParameters()[0].ParameterType : null;
				object argument = !hasArgument || call.m_ObjectArgument != null ? call.m_ObjectArgument
					: type.IsEnum ? Enum.Parse(type, call.m_StringArgument) : Convert.ChangeType(call.m_StringArgument, type, CultureInfo.InvariantCulture);
				method.Invoke(call.m_Target, hasArgument ? new[] { argument } : new object[0]);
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

		// Runtime listeners only; persistent calls stay, as in the engine.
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
			InvokePersistentCalls();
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
			InvokePersistentCalls();
			foreach (UnityAction<T0> call in GetCalls())
			{
				call(in_Arg0);
			}
		}
	}
}
