/*
 * Turns the object each LateUpdate to face a smoothed point near the main camera, jittered by
 * Perlin noise along the camera's right and up axes, then applies a fixed rotation offset.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {

	[SerializeField] private Vector3 m_RotationCompensation;
	[SerializeField] private float m_Variance;
	[SerializeField] private float m_VarianceSpeed;
	[SerializeField] private float m_TargetSmoothing = 10;

	private Vector3 m_TargetLookAtPosition;
	private Vector3 m_CurrentLookAtPosition;

	private Camera m_TargetCamera;

	void Start() {
		m_TargetCamera = Camera.main;
	}

	void LateUpdate() {
		// Noise sampled at the object's own x and y gives each object a different wobble of up to
		// about half m_Variance either way.
		m_TargetLookAtPosition = m_TargetCamera.transform.position + m_TargetCamera.transform.rotation * Vector3.right * (Mathf.PerlinNoise (transform.position.x, m_VarianceSpeed * Time.time) - 0.5f) * m_Variance +
									m_TargetCamera.transform.rotation * Vector3.up * (Mathf.PerlinNoise (transform.position.y, m_VarianceSpeed * Time.time) - 0.5f) * m_Variance;
		m_CurrentLookAtPosition = Vector3.Lerp(m_CurrentLookAtPosition, m_TargetLookAtPosition, Time.deltaTime * m_TargetSmoothing);

		transform.LookAt(m_CurrentLookAtPosition);
		transform.rotation = transform.rotation * Quaternion.Euler (m_RotationCompensation);
	}
}
