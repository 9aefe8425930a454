// Stand-in for Unity's coroutines (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine) and
// MonoBehaviour.Invoke, run by the player loop in Host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// Waits in scaled time, so it stands still while Time.timeScale is zero.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float in_Seconds)
		{
			m_Seconds = in_Seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			Frame,
			Seconds,
			EndOfFrame,
			Coroutine,
			Operation,
		}

		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal Wait m_Wait;
		internal int m_Frame;
		internal double m_Time;
		internal Coroutine m_Child;
		internal AsyncOperation m_Operation;

		internal Coroutine()
		{
		}
	}

	internal static class Coroutines
	{
		internal sealed class Invocation
		{
			internal MonoBehaviour m_Owner;
			internal string m_Method;
			internal double m_Time;
			internal int m_Frame;
		}

		internal static readonly List<Coroutine> g_Running = new List<Coroutine>();
		internal static readonly List<Invocation> g_Invokes = new List<Invocation>();
		// True from the end-of-frame step until the next frame starts (and between frames).
		internal static bool g_EndOfFrameDone = true;

		internal static Coroutine Start(MonoBehaviour in_Owner, IEnumerator in_Routine)
		{
			if (in_Routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if (!Object.IsAlive(in_Owner) || in_Owner.m_GameObject.m_IsAsset || !in_Owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + in_Owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { m_Owner = in_Owner, m_Routine = in_Routine };
			g_Running.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		// Runs the routine up to its next yield and records what it waits for.
		private static void Advance(Coroutine in_Coroutine)
		{
			while (!in_Coroutine.m_Done)
			{
				bool more;
				try
				{
					more = in_Coroutine.m_Routine.MoveNext();
				}
				catch (Exception e)
				{
					Host.ReportException(e);
					more = false;
				}
				if (in_Coroutine.m_Done)
				{
					return;
				}
				if (!more)
				{
					Finish(in_Coroutine);
					return;
				}
				object yielded = in_Coroutine.m_Routine.Current;
				if (yielded is IEnumerator nested)
				{
					yielded = Start(in_Coroutine.m_Owner, nested);
				}
				if (yielded is WaitForSeconds seconds)
				{
					in_Coroutine.m_Wait = Coroutine.Wait.Seconds;
					in_Coroutine.m_Time = Time.g_Time + seconds.m_Seconds;
					in_Coroutine.m_Frame = Time.frameCount + 1;
				}
				else if (yielded is WaitForEndOfFrame)
				{
					in_Coroutine.m_Wait = Coroutine.Wait.EndOfFrame;
					in_Coroutine.m_Frame = g_EndOfFrameDone ? Time.frameCount + 1 : Time.frameCount;
				}
				else if (yielded is Coroutine child)
				{
					if (child.m_Done)
					{
						continue;
					}
					in_Coroutine.m_Wait = Coroutine.Wait.Coroutine;
					in_Coroutine.m_Child = child;
				}
				else if (yielded is AsyncOperation operation)
				{
					in_Coroutine.m_Wait = Coroutine.Wait.Operation;
					in_Coroutine.m_Operation = operation;
				}
				else
				{
					in_Coroutine.m_Wait = Coroutine.Wait.Frame;
					in_Coroutine.m_Frame = Time.frameCount + 1;
				}
				return;
			}
		}

		// A finished routine resumes the routines that wait for it at once.
		private static void Finish(Coroutine in_Coroutine)
		{
			in_Coroutine.m_Done = true;
			foreach (Coroutine waiting in g_Running.ToArray())
			{
				if (!waiting.m_Done && waiting.m_Wait == Coroutine.Wait.Coroutine && waiting.m_Child == in_Coroutine)
				{
					waiting.m_Child = null;
					Advance(waiting);
				}
			}
		}

		internal static void Stop(Coroutine in_Coroutine)
		{
			if (in_Coroutine != null)
			{
				in_Coroutine.m_Done = true;
			}
		}

		internal static void StopAll(MonoBehaviour in_Owner)
		{
			foreach (Coroutine coroutine in g_Running)
			{
				if ((object)coroutine.m_Owner == in_Owner)
				{
					coroutine.m_Done = true;
				}
			}
		}

		// After Update: due Invokes, then routines waiting for a frame, seconds, a stopped routine or a load.
		internal static void ResumeAfterUpdate()
		{
			foreach (Invocation invocation in g_Invokes.ToArray())
			{
				if (Time.frameCount < invocation.m_Frame || Time.g_Time < invocation.m_Time - 1e-6)
				{
					continue;
				}
				g_Invokes.Remove(invocation);
				if (!Object.IsAlive(invocation.m_Owner))
				{
					continue;
				}
				if (!Lifecycle.HasMessage(invocation.m_Owner, invocation.m_Method))
				{
					Debug.LogError("Trying to Invoke method: " + invocation.m_Owner.GetType().Name + "." + invocation.m_Method + " couldn't be called.");
					continue;
				}
				Lifecycle.Call(invocation.m_Owner, invocation.m_Method);
			}
			foreach (Coroutine coroutine in g_Running.ToArray())
			{
				if (coroutine.m_Done)
				{
					continue;
				}
				if (!Object.IsAlive(coroutine.m_Owner))
				{
					coroutine.m_Done = true;
					continue;
				}
				bool ready = false;
				switch (coroutine.m_Wait)
				{
					case Coroutine.Wait.Frame:
						ready = Time.frameCount >= coroutine.m_Frame;
						break;
					case Coroutine.Wait.Seconds:
						ready = Time.frameCount >= coroutine.m_Frame && Time.g_Time >= coroutine.m_Time - 1e-6;
						break;
					case Coroutine.Wait.Coroutine:
						ready = coroutine.m_Child == null || coroutine.m_Child.m_Done;
						break;
					case Coroutine.Wait.Operation:
						ready = coroutine.m_Operation.isDone;
						break;
				}
				if (ready)
				{
					Advance(coroutine);
				}
			}
		}

		internal static void ResumeEndOfFrame()
		{
			foreach (Coroutine coroutine in g_Running.ToArray())
			{
				if (!coroutine.m_Done && coroutine.m_Wait == Coroutine.Wait.EndOfFrame && Time.frameCount >= coroutine.m_Frame)
				{
					if (Object.IsAlive(coroutine.m_Owner))
					{
						Advance(coroutine);
					}
					else
					{
						coroutine.m_Done = true;
					}
				}
			}
			g_EndOfFrameDone = true;
			g_Running.RemoveAll(c => c.m_Done);
		}
	}
}
