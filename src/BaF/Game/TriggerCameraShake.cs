/*
 * Fires a camera shake with this component's duration, speed and magnitude each time it is
 * enabled, optionally only when its position lies in front of the main camera and inside its view.
 */
namespace DorneBex.BaF.Game {
	using UnityEngine;

	public class TriggerCameraShake : MonoBehaviour {
		[SerializeField] private bool m_TriggerOnlyIfVisible;
		[SerializeField] private float m_Duration = 0.5f;
		[SerializeField] private float m_Magnitude = 0.05f;
		[SerializeField] private float m_Speed = 5f;

		private void OnEnable() {
			Vector3 viewPortPos = UnityEngine.Camera.main.WorldToViewportPoint (transform.position);

			if(!m_TriggerOnlyIfVisible || (viewPortPos.x > 0f && viewPortPos.x < 1f && viewPortPos.y > 0f && viewPortPos.y < 1f && viewPortPos.z > 0f)) {
				CameraShake.Shake (m_Duration, m_Speed, m_Magnitude);
			}
		}
	}
}
