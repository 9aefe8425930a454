// Stand-in for UnityEngine.ScriptableObject: a data asset (no player loop).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type in_Type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(in_Type, true);
			instance.m_Name = "";
			return instance;
		}
	}
}
