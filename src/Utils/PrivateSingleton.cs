using UnityEngine;

namespace DorneBex.Utils
{
	/// <summary>
	/// A Singleton base class with protected access to the instance found in the scene.
	/// </summary>
	public class PrivateSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		// Internal Singleton memory.
		private static T g_Instance = null;

		// Singleton pattern.
		static PrivateSingleton () {}

		// Global access.
		protected static T Instance
		{
			// Looked up lazily with FindObjectOfType and cached; stays null if no object of type T
			// is in the scene.
			get
			{
				if(g_Instance == null)
				{
					g_Instance = FindObjectOfType(typeof(T)) as T;
				}
				return g_Instance;
			}
		}
	}
}
