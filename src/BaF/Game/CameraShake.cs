/*
 * Drives a Perlin-noise camera shake on the first CameraShake instance to wake. The static Shake
 * methods reset the timer and pick a random noise offset, and the GameCam is found lazily in
 * Update and subscribed to its OnCameraPositionUpdated event. Each time that event fires during an
 * active shake, this object is placed at the camera's pivot plus a noise offset scaled by an
 * envelope that fades out over the duration.
 */
namespace DorneBex.BaF.Game {
	using UnityEngine;

	// Add additional motions for camera shaking
	public class CameraShake : MonoBehaviour {
		private bool m_Active;

		[SerializeField] private bool test;

		private GameCam m_Camera;
		private float m_Timer;
		private float m_RandomOffset;

		[SerializeField] private float m_Duration = 1f;
		[SerializeField] private float m_Speed = 1f;
		[SerializeField] private float m_Magnitude = 1f;

		private static CameraShake g_Instance = null;

		private void Awake() {
			// Later instances never register, so static Shake calls reach only the first one.
			if(g_Instance == null) {
				g_Instance = this;
			}
		}

		private void OnDestroy() {
			// Only the registered instance clears the static.
			if(g_Instance == this) {
				g_Instance = null;
			}
			if(m_Camera != null) {
				m_Camera.OnCameraPositionUpdated -= OnCameraPositionUpdated;
			}
		}

		void Update() {
			if(m_Camera == null) {
				m_Camera = FindObjectOfType<GameCam> ();
				if(m_Camera != null) {
					// Removing before adding keeps the handler from being subscribed twice.
					m_Camera.OnCameraPositionUpdated -= OnCameraPositionUpdated;
					m_Camera.OnCameraPositionUpdated += OnCameraPositionUpdated;
				}
			}

			// Ticking this in the inspector fires one shake, and the flag resets itself.
			if(test == true) {
				test = false;
				Shake ();
			}
		}

		// place from anywhere to shake camera
		public static void Shake() {
			if(g_Instance != null) {
				g_Instance.m_Timer = 0;
				g_Instance.m_Active = true;
				g_Instance.m_RandomOffset = Random.Range(-10000f, 10000f);
			}
		}

		// use overriden function to get custom duration, speed and magnitude
		public static void Shake(float in_Duration, float in_Speed, float in_Magnitude) {
			if(g_Instance != null) {
				// The values are stored on the instance, so later parameterless Shake calls reuse
				// them.
				g_Instance.m_Duration = in_Duration;
				g_Instance.m_Speed = in_Speed;
				g_Instance.m_Magnitude = in_Magnitude;
				Shake ();
			}
		}

		private void UpdateCameraShake() {
			if(m_Camera == null)
				return;
			
			float progress = m_Timer / m_Duration;
			// Full strength for the first half, then linear down to zero: progress 0.75 gives 1 -
			// 0.5 = 0.5.
			float magnitude = 1 - Mathf.Clamp01 (2 * progress - 1);

			float timeOffset = m_RandomOffset + m_Speed * progress;

			float currentMagnitudeX = (Mathf.PerlinNoise (timeOffset, 0) * 2 - 1);
			float currentMagnitudeY = (Mathf.PerlinNoise (0, timeOffset) * 2 - 1);
			float currentMagnitudeZ = (Mathf.PerlinNoise (timeOffset, timeOffset) * 2 - 1);

			currentMagnitudeX *= m_Magnitude * magnitude;
			currentMagnitudeY *= m_Magnitude * magnitude;
			currentMagnitudeZ *= m_Magnitude * magnitude;

			transform.position = m_Camera.pivotPosition + new Vector3(currentMagnitudeX, currentMagnitudeY, currentMagnitudeZ);

			m_Timer += Time.deltaTime;
			// Progress is taken before the timer advances, so the last applied frame has envelope
			// 0 and puts the object back on the pivot.
			if (progress >= 1.0f) {
				m_Active = false;
			}
		}

		void OnCameraPositionUpdated() {
			try {
				if(m_Active) {
					UpdateCameraShake ( );
				}
			} catch(System.Exception e) {
				DorneBex.Utils.ExceptionHandler.HandleException (e);
			}
		}
	}
}
