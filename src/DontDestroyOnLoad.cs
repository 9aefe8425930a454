/*
 * Keeps this GameObject across scene loads unless another GameObject already has its name, in
 * which case this copy destroys itself.
 */
namespace DorneBex {
	using UnityEngine;

	public class DontDestroyOnLoad : MonoBehaviour {

		void Awake ()
		{
			foreach ( Object foundObject in FindObjectsOfType ( typeof ( GameObject ) ) )
			{
				GameObject otherObject = foundObject as GameObject;
				if ( otherObject.name == gameObject.name && otherObject != gameObject )
				{
					Destroy ( gameObject );
					return;
				}
			}
			
			DontDestroyOnLoad ( gameObject );
		}
	}
}
