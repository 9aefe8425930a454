namespace DorneBex {
	using UnityEngine;

	// Deactivate Gameobject when function is called. Used with animation events
	public class AutoDeactivate : MonoBehaviour {
		/// <summary>
		/// Called by name from animation events, so the name has to stay the same.
		/// </summary>
		public void Deactivate() {
			gameObject.SetActive (false);
		}
	}


}
