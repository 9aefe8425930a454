// Stand-in for UnityEngine.EventSystems: the EventSystem the game asks about UI focus.
// The stand-in does no UI raycasting or navigation: the host presses buttons directly.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		private static EventSystem g_Current;

		/// <summary>
		/// Never null: a scene without an EventSystem gets one that survives scene loads.
		/// </summary>
		public static EventSystem current
		{
			get
			{
				if (g_Current == null)
				{
					GameObject eventSystemObject = new GameObject("EventSystem");
					DontDestroyOnLoad(eventSystemObject);
					g_Current = eventSystemObject.AddComponent<EventSystem>();
				}
				return g_Current;
			}
		}

		/// <summary>
		/// Nothing is ever selected, since no pointer reaches the UI.
		/// </summary>
		public GameObject currentSelectedGameObject
		{
			get { return null; }
		}

		/// <summary>
		/// Touches and clicks from the host never hit the UI, so a pointer is never over it.
		/// </summary>
		public bool IsPointerOverGameObject(int in_PointerId)
		{
			return false;
		}

		private void OnEnable()
		{
			g_Current = this;
		}
	}
}
