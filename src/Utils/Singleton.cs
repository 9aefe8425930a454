using UnityEngine;

namespace DorneBex.Utils
{
	/// <summary>
	/// A Singleton base class with public access to the instance found in the scene (like
	/// PrivateSingleton, whose instance is protected). The instance is found lazily, so it is
	/// there even before its own Awake has run.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		// Internal Singleton memory; a subclass clears it when it is destroyed.
		protected static T g_Instance = null;

		// Global access.
		public static T Instance
		{
			// Looked up with FindObjectOfType when not known yet; null if no object of type T is in
			// the scene.
			get
			{
				if (g_Instance == null)
				{
					g_Instance = FindObjectOfType(typeof(T)) as T;
				}
				return g_Instance;
			}
		}
	}
}
