// Stand-in for UnityEngine.MonoBehaviour, with the engine's message calls (Awake, OnEnable, Start,
// OnDisable, OnDestroy ...) found by name on the class and its base classes, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		// True between OnEnable and OnDisable.
		internal bool m_EnableCalled;

		public Coroutine StartCoroutine(IEnumerator in_Routine)
		{
			return Coroutines.Start(this, in_Routine);
		}

		public void StopCoroutine(Coroutine in_Routine)
		{
			Coroutines.Stop(in_Routine);
		}

		public void StopAllCoroutines()
		{
			Coroutines.StopAll(this);
		}

		// Calls the named method after in_Time seconds of scaled time.
		public void Invoke(string in_MethodName, float in_Time)
		{
			Coroutines.g_Invokes.Add(new Coroutines.Invocation { m_Owner = this, m_Method = in_MethodName, m_Time = Time.g_Time + in_Time, m_Frame = Time.frameCount + 1 });
		}

		// Drops the pending Invokes of the named method on this behaviour.
		public void CancelInvoke(string in_MethodName)
		{
			Coroutines.g_Invokes.RemoveAll(in_Invocation => ReferenceEquals(in_Invocation.m_Owner, this) && in_Invocation.m_Method == in_MethodName);
		}
	}

	internal static class Lifecycle
	{
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> g_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// The object takes part in the player loop: not destroyed, not an asset, not held by a running
		// scene builder, and active in the hierarchy.
		internal static bool IsLive(GameObject in_Object)
		{
			return !in_Object.m_Destroyed && !in_Object.m_IsAsset && !in_Object.m_Held && in_Object.activeInHierarchy;
		}

		internal static MethodInfo FindMessage(Type in_Type, string in_Name)
		{
			if (!g_Messages.TryGetValue(in_Type, out Dictionary<string, MethodInfo> methods))
			{
				methods = new Dictionary<string, MethodInfo>();
				g_Messages[in_Type] = methods;
			}
			if (!methods.TryGetValue(in_Name, out MethodInfo found))
			{
				for (Type t = in_Type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == in_Name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						{
							found = m;
							break;
						}
					}
				}
				methods[in_Name] = found;
			}
			return found;
		}

		internal static bool HasMessage(MonoBehaviour in_Behaviour, string in_Name)
		{
			return FindMessage(in_Behaviour.GetType(), in_Name) != null;
		}

		// Calls the message if the class has it; an exception is reported and the loop goes on, as in Unity.
		internal static object Call(MonoBehaviour in_Behaviour, string in_Name, object in_Argument = null)
		{
			MethodInfo method = FindMessage(in_Behaviour.GetType(), in_Name);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(in_Behaviour, method.GetParameters().Length == 0 ? null : new object[] { in_Argument });
			}
			catch (TargetInvocationException e)
			{
				Host.ReportException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Host.ReportException(e);
			}
			return null;
		}

		private static void Collect(GameObject in_Object, List<MonoBehaviour> in_List, bool in_ActiveOnly)
		{
			if (in_ActiveOnly && !in_Object.m_ActiveSelf)
			{
				return;
			}
			foreach (Component c in in_Object.m_Components)
			{
				if (c is MonoBehaviour behaviour)
				{
					in_List.Add(behaviour);
				}
			}
			foreach (Transform child in in_Object.m_Transform.m_Children.ToArray())
			{
				Collect(child.m_GameObject, in_List, in_ActiveOnly);
			}
		}

		// Awake on every behaviour of the hierarchies, then OnEnable on the enabled ones.
		internal static void Activate(IEnumerable<GameObject> in_Roots)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject root in in_Roots)
			{
				if (IsLive(root))
				{
					Collect(root, list, true);
				}
			}
			foreach (MonoBehaviour behaviour in list)
			{
				if (!behaviour.m_Awoken && !behaviour.m_Destroyed && IsLive(behaviour.m_GameObject))
				{
					behaviour.m_Awoken = true;
					Call(behaviour, "Awake");
				}
			}
			foreach (MonoBehaviour behaviour in list)
			{
				EnabledChanged(behaviour);
			}
		}

		private static void Deactivate(GameObject in_Root)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			Collect(in_Root, list, false);
			foreach (MonoBehaviour behaviour in list)
			{
				Coroutines.StopAll(behaviour);
				if (behaviour.m_EnableCalled)
				{
					behaviour.m_EnableCalled = false;
					Call(behaviour, "OnDisable");
				}
			}
		}

		// After SetActive or SetParent: messages for a hierarchy that became active or inactive.
		internal static void ActiveChanged(GameObject in_Object, bool in_WasActive)
		{
			if (in_Object.m_IsAsset || in_Object.m_Held)
			{
				return;
			}
			bool isActive = in_Object.activeInHierarchy;
			if (isActive && !in_WasActive)
			{
				Activate(new[] { in_Object });
			}
			else if (!isActive && in_WasActive)
			{
				Deactivate(in_Object);
			}
		}

		// OnEnable or OnDisable after the enabled flag or the object's state changed.
		internal static void EnabledChanged(MonoBehaviour in_Behaviour)
		{
			bool shouldBeOn = in_Behaviour.m_Enabled && in_Behaviour.m_Awoken && !in_Behaviour.m_Destroyed && IsLive(in_Behaviour.m_GameObject);
			if (shouldBeOn && !in_Behaviour.m_EnableCalled)
			{
				in_Behaviour.m_EnableCalled = true;
				Call(in_Behaviour, "OnEnable");
			}
			else if (!shouldBeOn && in_Behaviour.m_EnableCalled)
			{
				in_Behaviour.m_EnableCalled = false;
				Call(in_Behaviour, "OnDisable");
			}
		}

		// AddComponent: Awake and OnEnable at once on a live object.
		internal static void Added(MonoBehaviour in_Behaviour)
		{
			if (in_Behaviour.m_GameObject.m_IsAsset)
			{
				return;
			}
			Host.g_Behaviours.Add(in_Behaviour);
			if (IsLive(in_Behaviour.m_GameObject))
			{
				in_Behaviour.m_Awoken = true;
				Call(in_Behaviour, "Awake");
				EnabledChanged(in_Behaviour);
			}
		}

		internal static void DestroyNow(Object in_Object)
		{
			if (!Object.IsAlive(in_Object))
			{
				return;
			}
			if (in_Object is GameObject go)
			{
				if (go.m_Dying)
				{
					return;
				}
				go.m_Dying = true;
				List<MonoBehaviour> list = new List<MonoBehaviour>();
				Collect(go, list, false);
				foreach (MonoBehaviour behaviour in list)
				{
					Coroutines.StopAll(behaviour);
					if (behaviour.m_EnableCalled)
					{
						behaviour.m_EnableCalled = false;
						Call(behaviour, "OnDisable");
					}
				}
				foreach (MonoBehaviour behaviour in list)
				{
					if (behaviour.m_Awoken && !behaviour.m_Destroyed)
					{
						Call(behaviour, "OnDestroy");
					}
				}
				go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				MarkDestroyed(go);
			}
			else if (in_Object is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (in_Object is Component component)
			{
				if (component is MonoBehaviour behaviour)
				{
					Coroutines.StopAll(behaviour);
					if (behaviour.m_EnableCalled)
					{
						behaviour.m_EnableCalled = false;
						Call(behaviour, "OnDisable");
					}
					if (behaviour.m_Awoken)
					{
						Call(behaviour, "OnDestroy");
					}
				}
				component.m_GameObject.m_Components.Remove(component);
				component.m_Destroyed = true;
			}
			else
			{
				in_Object.m_Destroyed = true;
			}
		}

		private static void MarkDestroyed(GameObject in_Object)
		{
			in_Object.m_Destroyed = true;
			foreach (Component c in in_Object.m_Components)
			{
				c.m_Destroyed = true;
			}
			foreach (Transform child in in_Object.m_Transform.m_Children)
			{
				MarkDestroyed(child.m_GameObject);
			}
		}
	}
}
