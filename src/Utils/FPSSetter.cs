/*
 * Applies the inspector's target frame rate and sleep timeout once in Awake; -1 means never sleep.
 */
namespace DorneBex.Utils {
	using UnityEngine;

	public class FPSSetter : MonoBehaviour {
		[SerializeField] private int m_TargetFPS;
		[SerializeField] private int m_SleepTimeout = -1;

		void Awake() {
			Application.targetFrameRate = m_TargetFPS;
			Screen.sleepTimeout = m_SleepTimeout;
		}
	}
}
