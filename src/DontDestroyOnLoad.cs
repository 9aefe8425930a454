namespace DorneBex {
	using UnityEngine;

	public class DontDestroyOnLoad : MonoBehaviour {

		void Awake ()
		{
			// Matches by name only. The newer copy destroys itself so the first one persists.
			foreach ( Object obj in FindObjectsOfType ( typeof ( GameObject ) ) )
			{
				GameObject go = obj as GameObject;
				if ( go.name == gameObject.name && go != gameObject )
				{
					Destroy ( gameObject );
					return;
				}
			}
			
			DontDestroyOnLoad ( gameObject );
		}
	}
}
