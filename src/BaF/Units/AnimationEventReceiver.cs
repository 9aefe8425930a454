using UnityEngine;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// Sits on a unit's Animator object and passes the clip's animation events (for example the
	/// moment of the shot in a tower's "Shoot" clip) on to the listeners.
	/// </summary>
	public class AnimationEventReceiver : MonoBehaviour
	{
		public delegate void DelegateAnimationEventReceived(string in_Value);
		public event DelegateAnimationEventReceived OnAnimationEventReceived;

		/// <summary>
		/// Called by the animation event.
		/// </summary>
		public void OnAnimationEvent(string in_Value)
		{
			if (OnAnimationEventReceived != null)
			{
				OnAnimationEventReceived(in_Value);
			}
		}
	}
}
